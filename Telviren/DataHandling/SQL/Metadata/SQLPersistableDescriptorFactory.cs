/*
 * Builds SQL descriptors by reflection. GetDescriptorForType looks for a public property named
 * "Id" and, if found, sets IdentityStorer to convert the long it is given to the property's type
 * and assign it. The private helpers emit a dynamic method that reads ordinal 0 of a data reader
 * with a getter chosen by property type and passes the result to the property's setter.
 */
#region using

using System;
using System.Data;
using System.Reflection;
using System.Reflection.Emit;

#endregion

namespace Telviren.DataHandling.SQL.Metadata
{
    public class SQLPersistableDescriptorFactory
    {
        #region Public methods

        public static SQLPersistableDescriptor<T> GetDescriptorForType<T>()
        {
            var result = new SQLPersistableDescriptor<T>();

            // GetProperty with a name alone finds only public properties and matches the name
            // case-sensitively.
            PropertyInfo idProperty = typeof(T).GetProperty("Id");
            // Without an Id property, IdentityStorer stays null.
            if (idProperty != null)
            {
                // Convert.ChangeType narrows the long, e.g. 42L into an int Id gives 42, and
                // throws OverflowException when the value does not fit.
                result.IdentityStorer = (entity, value) => idProperty.SetValue(entity, Convert.ChangeType(value, idProperty.PropertyType), null);
            }

            return result;
        }

        #endregion

        #region Private methods

        private static Action<T, IDataReader> CreateSetMethod<T>(PropertyInfo propertyInfo)
        {
            // Properties without a public setter yield null instead of a delegate.
            MethodInfo MethodInfo = propertyInfo.GetSetMethod();

            if (MethodInfo == null)
            {
                return null;
            }

            var arguments = new Type[2];
            arguments[0] = typeof(T);
            arguments[1] = typeof(IDataReader);

            // Tying the dynamic method to T gives the emitted code access to T's members.
            var setterMethod = new DynamicMethod("_Set" + propertyInfo.Name + "_", typeof(void), arguments,
                typeof(T));

            ILGenerator generator = setterMethod.GetILGenerator();
            // The stack becomes entity, reader, 0; the reader call consumes the reader and the
            // ordinal and leaves the column value, and the setter call consumes entity and value.
            generator.Emit(OpCodes.Ldarg_0);
            generator.Emit(OpCodes.Ldarg_1);
            generator.Emit(OpCodes.Ldc_I4_0);

            EmitReadTypeFromDataReader(generator, propertyInfo.PropertyType);

            generator.EmitCall(OpCodes.Callvirt, MethodInfo, null);
            generator.Emit(OpCodes.Ret);

            return
                (Action<T, IDataReader>)
                setterMethod.CreateDelegate(typeof(Action<T, IDataReader>));
        }

        /// <summary>
        /// Picks a typed IDataRecord getter for long, int, short and byte; every other type falls
        /// through to GetValue, which returns object.
        /// </summary>
        private static void EmitReadTypeFromDataReader(ILGenerator generator, Type type)
        {
            MethodInfo getDataMethod = null;

            if (type == typeof(long) || type == typeof(Int64))
            {
                getDataMethod = typeof(IDataRecord).GetMethod("GetInt64");
            }
            else if (type == typeof(int) || type == typeof(Int32))
            {
                getDataMethod = typeof(IDataRecord).GetMethod("GetInt32");
            }
            else if (type == typeof(short) || type == typeof(Int16))
            {
                getDataMethod = typeof(IDataRecord).GetMethod("GetInt16");
            }
            else if (type == typeof(byte))
            {
                getDataMethod = typeof(IDataRecord).GetMethod("GetByte");
            }
            else
            {
                getDataMethod = typeof(IDataRecord).GetMethod("GetValue");
            }

            generator.Emit(OpCodes.Callvirt, getDataMethod);
        }

        #endregion
    }
}
