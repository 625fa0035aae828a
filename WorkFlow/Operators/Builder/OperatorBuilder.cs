/*
 * Finds workflow operators by full type name and creates them. The first Build call scans every
 * dll under the directory of the assembly holding this class, including subdirectories. From each
 * dll it records each type assignable to IBaseOperator in a cache keyed by full type name, and
 * later calls reuse that cache. An instance is made with a parameterless constructor, or failing
 * that with one taking the service provider. The constructor registers the builder with the
 * service provider, so it can be resolved there once built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

using log4net;

using WorkFlow.Interfaces;

// ReSharper disable once CheckNamespace
namespace WorkFlow.Operators.Builder
{
    /// <summary>
    /// 操作构造器
    /// <list type="bullet">
    /// <item>扫描现有的dll文件[AppBase + Dll目录 + 子目录中扫描]</item>
    /// <item>构造类</item>
    /// </list>
    /// </summary>
    public sealed class OperatorBuilder : IOperatorBuilder
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(OperatorBuilder));
        /// <summary>
        /// Set only in the constructor; both the scan root and the value DllPath returns.
        /// </summary>
        private DirectoryInfo _dllPath;
        private readonly IWorkflowServiceProvider _serviceProvider;
        private static object _lock = new object();
        /// <summary>
        /// 得到dll的path
        /// </summary>
        public DirectoryInfo DllPath
        {
            get
            {
                return this._dllPath;
            }
        }

        /// <summary>
        /// Stays null until the first Build call fills it.
        /// </summary>
        private Dictionary<string, Type> _operatortypes = null;
        /// <summary>
        /// 操作构造器
        /// <list type="bullet">
        /// <item>扫描现有的dll文件[AppBase + Dll目录 + 子目录中扫描]</item>
        /// <item>构造类</item>
        /// </list>
        /// </summary>
        public OperatorBuilder(IWorkflowServiceProvider serviceProvider)
        {
            this._serviceProvider = serviceProvider;
            // Uses the folder of the assembly holding this class, not the current working
            // directory.
            this._dllPath = new DirectoryInfo(Path.GetDirectoryName(this.GetType().Assembly.Location));
            serviceProvider.Register<IOperatorBuilder>(this);
        }

        /// <summary>
        /// 创建节点
        /// </summary>
        /// <param name="operatorName">操作名称</param>
        /// <returns>操作工作类型</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public IBaseOperator Build(string operatorName)
        {
            // The Synchronized attribute lets one thread at a time run Build on an instance, so
            // the cache is filled once; an unknown name, including one differing only in case,
            // returns null.
            if (this._operatortypes == null)
            {
                this._operatortypes = new Dictionary<string, Type>();
                //扫描dll
                foreach (FileInfo fi in this._dllPath.GetFiles("*.dll", SearchOption.AllDirectories))
                {
                    Assembly assemblyobj;

                    try
                    {
                        // Any failure here, such as a native or non-.NET dll, goes to the catch
                        // below, is logged at Info level, and the scan goes on with the next file.
                        assemblyobj = Assembly.LoadFile(fi.FullName);

                        //扫描接口类型并记录
                        foreach (Type ct in LoadableTypes(assemblyobj))
                        {
                            if (IsOperator(ct))
                            {
                                // Add throws on a full name already present; the catch below then
                                // skips this library's remaining types, while its earlier entries
                                // stay.
                                this._operatortypes.Add(ct.FullName, ct);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        //忽略掉的module
                        if (log.IsInfoEnabled)
                            log.Info("Build for(" + fi.FullName + ") :" + ex.Message, ex);
                    }
                }
            }

            //判断当前节点存在不
            return this._operatortypes.ContainsKey(operatorName) ? this.CreateOperator(this._operatortypes[operatorName]) : null;
        }

        /// <summary>
        /// A type that can't be loaded (a field or base from a library missing on this platform,
        /// such as WIC under Mono) is no operator, and no longer ends the scan of its library.
        /// </summary>
        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // Keeps the types that did load; the array holds null for each one that failed.
                return ex.Types.Where(t => t != null);
            }
        }

        private static bool IsOperator(Type type)
        {
            try
            {
                return typeof(IBaseOperator).IsAssignableFrom(type);
            }
            catch (TypeLoadException)
            {
                // Resolving a type's base or interfaces can fail here even though the type itself
                // was returned.
                return false;
            }
        }

        private IBaseOperator CreateOperator(Type operatorType)
        {
            var constructor = operatorType.GetConstructor(new Type[0]);
            // For a type with only a constructor taking the provider, GetConstructor returns null,
            // so Activator passes _serviceProvider.
            return constructor != null ? (IBaseOperator)constructor.Invoke(new object[0]) : (IBaseOperator)Activator.CreateInstance(operatorType, this._serviceProvider);
        }
    }
}
