namespace WorkFlow.Utils.WorkFlowModifier {
    using System.IO;
    using System.Linq;
    using WorkFlow.Interfaces;

    public static class WorkFlowModifier {
        /// <summary>
        ///     Sets the operator by.
        /// </summary>
        /// <param name="wf">The wf.</param>
        /// <param name="obj">The object.</param>
        /// <typeparam name="T1">Operator base type</typeparam>
        /// <typeparam name="T2">Object Type</typeparam>
        public static void SetOperatorBy<T1, T2>(this IWorkFlow wf, T2 obj) where T1 : IOperatorModifiable {
            // Every operator exposing T1 receives the same object; if none match, nothing is set
            // and no error is raised.
            var opr = wf.GetOperatorsByInterface<T1>();
            foreach (var t in opr.Cast<T1>()) {
                t.Set(obj);
            }
        }

        /// <summary>
        /// Gets the operator by.
        /// </summary>
        /// <typeparam name="T">Operator Interface</typeparam>
        /// <param name="wf">The wf.</param>
        /// <param name="ID">The identifier.</param>
        /// <returns></returns>
        public static IBaseOperator GetOperatorBy<T>(IWorkFlow wf, string ID) {
            if (wf == null) return null;
            // Identifiers are compared with ordinal string equality, so a null ID only matches
            // operators whose Id is null.
            var opr = wf.GetOperatorsByInterface<T>().Where(ibo => ibo.Id == ID).ToList();
            // Only an exact single match is returned; zero or duplicate identifiers both yield
            // null, so callers cannot tell the two apart.
            if (opr.Count == 1) {
                return opr[0];
            }
            return null;
        }

        /// <summary>
        ///     Sets the operator by.
        /// </summary>
        /// <param name="wf">The wf.</param>
        /// <param name="obj">The object.</param>
        /// <param name="ID">The identifier.</param>
        /// <typeparam name="T1">Operator base type</typeparam>
        /// <typeparam name="T2">Object Type</typeparam>
        /// <returns></returns>
        public static bool SetOperatorBy<T1, T2>(this IWorkFlow wf, T2 obj, string ID) where T1 : IOperatorModifiable {
            // The cast runs on whatever GetOperatorBy returns, so a null workflow, no match or
            // more than one match all give null and end in false without calling Set.
            var opr = (T1) GetOperatorBy<T1>(wf, ID);
            if (opr == null) return false;
            opr.Set(obj);
            return true;
        }

        /// <summary>
        /// Determines whether the workflow has the specified configuration.
        /// </summary>
        /// <param name="wf">The wf.</param>
        /// <param name="xmlConfig">The XML configuration.</param>
        /// <returns>
        ///   <c>true</c> if the workflow has the specified configuration; otherwise, <c>false</c>.
        /// </returns>
        public static bool HasConfiguration(this IWorkFlow wf, string xmlConfig) {
            // A missing workflow counts as not having the configuration rather than throwing.
            if (wf == null) return false;
            return wf.HasGraph(xmlConfig);
        }

        /// <summary>
        /// Replaces the in workFlow.
        /// </summary>
        /// <param name="wf">The workflow to modify.</param>
        /// <param name="xmlFile">The XML file.</param>
        public static void ReplaceInWorkFlow(IWorkFlow wf, string xmlFile) {
            // A missing file leaves the workflow unchanged with no signal to the caller; unlike
            // the lookups, a null workflow is not checked here.
            if (File.Exists(xmlFile)) {
                wf.ReplaceInGraph(xmlFile);
            }
        }

        /// <summary>
        /// Merges the workFlow.
        /// </summary>
        /// <param name="wf">The wf.</param>
        /// <param name="xmlFile">The XML file.</param>
        public static void MergeWorkFlow(this IWorkFlow wf, string xmlFile) {
            // Appends only when the file exists, so a missing path is silently skipped.
            if (File.Exists(xmlFile)) {
                wf.AppendGraph(xmlFile);
            }
        }

        /// <summary>
        /// Removes the workFlow.
        /// </summary>
        /// <param name="wf">The workflow to modify.</param>
        /// <param name="xmlFile">The XML file.</param>
        public static void RemoveWorkFlow(this IWorkFlow wf, string xmlFile) {
            if (File.Exists(xmlFile)) {
                wf.RemoveGraph(xmlFile);
            }
        }
    }
}
