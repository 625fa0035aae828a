/*
 * Base for operators configured from a string-keyed dictionary: Set keeps a copy of any
 * IDictionary<string, object> in configuration, which subclasses read in Work.
 */
using System.Collections.Generic;
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;
using WorkFlow.Operators.Interfaces;
using log4net;

namespace WorkFlow.Operators.Annotations
{
    public abstract class ConfigurableOperator : BaseOperator, IHasDictionary, IOperatorModifiable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ConfigurableOperator));
        protected IDictionary<string, object> configuration;

        #region IHasDictionary Members
        public void Set<T>(T obj)
        {
            if (log.IsDebugEnabled)
                log.Debug("Set<T>");

            // Because of the copy, later changes to the caller's dictionary don't reach
            // configuration. Any other argument type is ignored.
            if (obj is IDictionary<string,object>)
                configuration = new Dictionary<string, object>(obj as IDictionary<string, object>);
        }
        #endregion
    }
}
