/*
 * Tests of the workflow library that build workflows from the shipped XML configuration or from
 * small XML files written by the helpers below, push integer packets through them and read back
 * what named operators last handed on. The threadless factory finishes an Insert before returning,
 * so those tests assert right away, while the threaded test polls. Further tests merge and remove
 * extra configurations in a running workflow, switch a gate's state, and check packet reference
 * counting, the two schedulers and how a pool worker reports a failing task.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using WorkFlow.DataStructures;
using WorkFlow.Interfaces;
using WorkFlow.Operators.Interfaces;
using WorkFlow.Schedulers;
using WorkFlow.Tasks;
using WorkFlow.Utils.WorkFlowModifier;
using WorkFlow.Workers;
using WorkFlow.WorkFlows;
using Xunit;

namespace Tests.Workflow
{
    public class WorkFlowTests
    {
        /// <summary>The workflow configuration that ships beside WorkFlow.DataStructures (config/ in the output).</summary>
        static readonly string BasicConfig = Path.Combine(Path.GetDirectoryName(typeof(WorkFlowTests).Assembly.Location), "config", "BasicWorkFlow.xml");
        /// <summary>
        /// Used for every node of the merged files, so the packet an added node keeps can be
        /// compared with the one End reached.
        /// </summary>
        const string Nop = "WorkFlow.Operators.Basic.NOP";

        /// <summary>
        /// Minimal service provider; no test registers anything, so every GetService call the
        /// factories make returns default, which is null for reference types.
        /// </summary>
        class Services : IWorkflowServiceProvider
        {
            readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();
            public T GetService<T>() { object s; return _services.TryGetValue(typeof(T), out s) ? (T)s : default(T); }
            /// <summary>
            /// A second registration of the same type replaces the first.
            /// </summary>
            public void Register<T>(T instance) { _services[typeof(T)] = instance; }
        }

        /// <summary>
        /// Records whether Dispose ran, so the packet test can see exactly when the data is freed.
        /// </summary>
        class Disposable : IDisposable
        {
            public bool Disposed;
            public void Dispose() { Disposed = true; }
        }

        /// <summary>
        /// Appends itself to Log when scheduled; with Log left null, DoScheduledWork throws
        /// NullReferenceException, which the pool worker test relies on.
        /// </summary>
        class Recorder : ISchedulable
        {
            public List<Recorder> Log;
            public void Set(IScheduler scheduler) { }
            public void DoScheduledWork() { Log.Add(this); }
        }

        /// <summary>
        /// The shipped configuration turns this list into a HashSet&lt;int&gt;, so Ints(3, 1, 3, 2)
        /// ends as {1, 2, 3}.
        /// </summary>
        static IPacket Ints(params int[] values)
        {
            return new Packet(values.ToList(), Packet.DISPOSE_TYPE.DISPOSABLE, "List<int>");
        }

        /// <summary>The packet that the operator with this id last handed on (NOP and BeginState keep it).</summary>
        static IPacket Reached(IWorkFlow wf, string id)
        {
            return WorkFlowModifier.GetOperatorBy<IBaseOperator>(wf, id).Result();
        }

        /// <summary>
        /// Writes a one-off configuration to a new temporary file and returns its path. The tests
        /// pass that path to HasConfiguration and RemoveWorkFlow, and two files with equal content
        /// are handled as two configurations.
        /// </summary>
        static string Xml(string nodes, string connections)
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "<WorkFlow><Nodes>" + nodes + "</Nodes><Connections>" + connections + "</Connections></WorkFlow>");
            return file;
        }

        /// <summary>
        /// The operator is named by its full type name; a name the factory cannot find makes
        /// CreateWorkFlow throw with that name in the message.
        /// </summary>
        static string Node(string id, string op)
        {
            return "<Node><Id>" + id + "</Id><TelvirenFlowOperator>" + op + "</TelvirenFlowOperator></Node>";
        }

        /// <summary>
        /// Nodes are joined by their Id, so a file that reuses an Id like End attaches to that
        /// existing node when merged.
        /// </summary>
        static string Edge(string from, string to)
        {
            return "<Connection><From>" + from + "</From><To>" + to + "</To></Connection>";
        }

        [Fact]
        public void ThreadedWorkflowFromShippedConfigCarriesPacketToTheEnd()
        {
            IWorkFlow wf = new SimpleWorkFlowFactory(new Services()).CreateWorkFlow(BasicConfig);
            wf.Start();
            try
            {
                var sent = Ints(3, 1, 3, 2);
                wf.Insert(sent);

                IPacket end = null;
                // Polls every 10 ms, at most 1000 times (about 10 s), until End holds a packet and
                // both packets' counts have dropped to zero, since the threaded workflow works on
                // other threads.
                for (int i = 0; i < 1000 && (end == null || end.RefCount() != 0 || sent.RefCount() != 0); i++)
                {
                    Thread.Sleep(10);
                    end = Reached(wf, "End");
                }

                Assert.NotNull(end);
                Assert.Equal("HashSet<int>", end.DataType());
                Assert.Equal(new[] { 1, 2, 3 }, ((HashSet<int>)end.Data()).OrderBy(x => x));
                // The end released the result, and both branches (set operator, semaphore) the input.
                Assert.Equal(0, end.RefCount());
                Assert.Equal(0, sent.RefCount());
            }
            finally
            {
                // Stopped in finally so the workflow's threads end even when an assertion fails.
                wf.Stop();
            }
        }

        [Fact]
        public void ModifierMergesConfigurationIntoRunningWorkflowAndRemovesIt()
        {
            IWorkFlow wf = new ThreadlessWorkFlowFactory(new Services()).CreateWorkFlow(BasicConfig);
            // End anchors the merge: only Extra and the End to Extra edge are new.
            var extra = Xml(Node("End", Nop) + Node("Extra", Nop), Edge("End", "Extra"));

            wf.MergeWorkFlow(extra);
            Assert.True(wf.HasConfiguration(extra));
            var added = WorkFlowModifier.GetOperatorBy<IBaseOperator>(wf, "Extra");
            wf.Insert(Ints(1, 2));
            Assert.NotNull(added.Result());
            // NOP hands on the packet object itself, so Extra keeps the very packet End reached.
            Assert.Same(Reached(wf, "End"), added.Result());

            wf.RemoveWorkFlow(extra);
            Assert.False(wf.HasConfiguration(extra));
            Assert.Null(WorkFlowModifier.GetOperatorBy<IBaseOperator>(wf, "Extra"));
            // After removal the packet stops at End; added still holds the earlier packet, hence
            // NotSame.
            wf.Insert(Ints(4));
            Assert.Equal(new[] { 4 }, (HashSet<int>)Reached(wf, "End").Data());
            Assert.NotSame(Reached(wf, "End"), added.Result());
        }

        [Fact]
        public void ConfigurationNamingUnknownOperatorIsRefused()
        {
            var file = Xml(Node("Begin", "WorkFlow.Operators.Basic.NoSuchOperator"), "");

            var e = Assert.Throws<Exception>(() => new ThreadlessWorkFlowFactory(new Services()).CreateWorkFlow(file));

            Assert.Contains("WorkFlow.Operators.Basic.NoSuchOperator", e.Message);
        }

        [Fact]
        public void MergeNeedsAnAnchorAndRemovedEdgesStayRemoved()
        {
            IWorkFlow wf = new ThreadlessWorkFlowFactory(new Services()).CreateWorkFlow(BasicConfig);

            // No node of this file is in the workflow, so nothing of it is added.
            wf.MergeWorkFlow(Xml(Node("Stray", Nop) + Node("Other", Nop), Edge("Stray", "Other")));
            Assert.Null(WorkFlowModifier.GetOperatorBy<IBaseOperator>(wf, "Stray"));

            // Merged, removed and merged again: only the new operator gets the packets.
            var extra = Xml(Node("End", Nop) + Node("Extra", Nop), Edge("End", "Extra"));
            wf.MergeWorkFlow(extra);
            // This operator is detached before any Insert, so it never receives a packet.
            var removed = WorkFlowModifier.GetOperatorBy<IBaseOperator>(wf, "Extra");
            wf.RemoveWorkFlow(extra);
            wf.MergeWorkFlow(extra);
            wf.Insert(Ints(5));

            // The operator created by the second merge is the one that now follows End.
            Assert.Same(Reached(wf, "End"), Reached(wf, "Extra"));
            Assert.Null(removed.Result());
        }

        [Fact]
        public void AConnectionSharedByTwoMergedFilesGoesWithTheLastOfThem()
        {
            IWorkFlow wf = new ThreadlessWorkFlowFactory(new Services()).CreateWorkFlow(BasicConfig);
            var first = Xml(Node("End", Nop) + Node("Extra", Nop), Edge("End", "Extra"));
            var second = Xml(Node("End", Nop) + Node("Extra", Nop), Edge("End", "Extra"));

            wf.MergeWorkFlow(first);
            wf.MergeWorkFlow(second);
            // The End to Extra edge is still claimed by the second file, so removing the first
            // keeps Extra; only removing the second takes it away.
            wf.RemoveWorkFlow(first);
            Assert.NotNull(WorkFlowModifier.GetOperatorBy<IBaseOperator>(wf, "Extra"));

            wf.RemoveWorkFlow(second);
            Assert.Null(WorkFlowModifier.GetOperatorBy<IBaseOperator>(wf, "Extra"));
        }

        [Fact]
        public void GateIsClosedUntilConfiguredAndSingleShotPassesOnce()
        {
            IWorkFlow wf = new ThreadlessWorkFlowFactory(new Services()).CreateWorkFlow(Xml(
                Node("Begin", "WorkFlow.Operators.BasicStates.BeginState") + Node("Gate", "WorkFlow.Operators.BasicStates.GateState") + Node("End", Nop),
                Edge("Begin", "Gate") + Edge("Gate", "End")));

            wf.Insert(Ints(1));
            // The gate starts closed, so the packet never reaches End.
            Assert.Null(Reached(wf, "End"));

            // No operator has the id NoGate, so nothing is set and false comes back.
            Assert.False(wf.SetOperatorBy<IHasDictionary, IDictionary<string, string>>(new Dictionary<string, string> { { "state", "open" } }, "NoGate"));
            Assert.True(wf.SetOperatorBy<IHasDictionary, IDictionary<string, string>>(new Dictionary<string, string> { { "State", "singleShot" } }, "Gate"));
            var first = Ints(2);
            wf.Insert(first);
            // With singleShot, only the first packet passes; the second stops, so End still holds
            // first.
            wf.Insert(Ints(3));
            Assert.Same(first, Reached(wf, "End"));

            // Given without an id, the setting still reaches the gate; the lower-case key and
            // upper-case value take effect here too.
            wf.SetOperatorBy<IHasDictionary, IDictionary<string, string>>(new Dictionary<string, string> { { "state", "OPEN" } });
            var third = Ints(4);
            wf.Insert(Ints(5));
            // Open passes every packet; End keeps the last one, third.
            wf.Insert(third);
            Assert.Same(third, Reached(wf, "End"));
        }

        [Fact]
        public void PacketDisposesItsDataOnlyWhenTheLastHolderReleasesIt()
        {
            var data = new Disposable();
            var packet = new Packet(data, Packet.DISPOSE_TYPE.DISPOSABLE, "Disposable");
            // Raised by one, so one Release still leaves a holder and the data survives; the
            // second Release disposes it.
            packet.IncRefCountBy(1);
            packet.Release();
            Assert.False(data.Disposed);
            packet.Release();
            Assert.True(data.Disposed);

            var kept = new Disposable();
            // SKIP leaves the data alone even on the last release.
            new Packet(kept, Packet.DISPOSE_TYPE.SKIP, "Disposable").Release();
            Assert.False(kept.Disposed);

            // Data that holds nothing to dispose is released without error.
            new Packet(true, Packet.DISPOSE_TYPE.DISPOSABLE, "bool").Release();
        }

        [Fact]
        public void FifoSchedulerHandsOutTasksInOrderAndStopsWaitingWhenEmptyOrInterrupted()
        {
            var log = new List<Recorder>();
            var a = new Recorder { Log = log };
            var b = new Recorder { Log = log };
            var scheduler = new FIFOScheduler<Recorder, SimpleTask>();
            scheduler.Insert(a);
            scheduler.Insert(b);

            // Each extracted task runs its recorder's DoScheduledWork, so the log shows the order
            // in which tasks came out.
            scheduler.Extract().PerformTask();
            scheduler.Extract().PerformTask();
            Assert.Equal(new[] { a, b }, log);
            // With a timeout in milliseconds, Extract on an empty queue returns null instead of
            // waiting.
            Assert.Null(scheduler.Extract(50));

            scheduler.Interrupt();
            // After Interrupt, even an Extract without a timeout returns null rather than
            // blocking.
            Assert.Null(scheduler.Extract());
        }

        [Fact]
        public void NodeDepthSchedulerHandsAWaitingConsumerTheVertexReleasedAtItsDepth()
        {
            var scheduler = new NodeDepthScheduler<WorkFlow.Operators.GraphOperators.VertexOperator, SimpleTask>();
            var vertex = new WorkFlow.Operators.GraphOperators.VertexOperator();
            vertex.BroadCast(0, "depth");
            IAbstractTask task = null;
            // A background thread, so a consumer that stays blocked cannot keep the test process
            // alive.
            var consumer = new Thread(() => task = scheduler.Extract()) { IsBackground = true };
            consumer.Start();
            // Gives the consumer time to start waiting before the vertex is put in.
            Thread.Sleep(100);

            // The consumer waits while the vertex is put in and released.
            var released = System.Threading.Tasks.Task.Run(() => { scheduler.Insert(vertex); return scheduler.Next(); });
            Assert.True(released.Wait(5000), "putting the vertex in waited for the consumer");
            Assert.True(released.Result);
            Assert.True(consumer.Join(5000), "the consumer got no task");
            Assert.NotNull(task);
        }

        [Fact]
        public void ATaskThatFailsOnAPoolWorkerIsWrittenToTheConsole()
        {
            var worker = new MultiThreadPoolWorker(1);
            var task = new SimpleTask();
            // A recorder without a log fails in its work.
            task.Add(new Recorder());
            var console = Console.Out;
            var written = new StringWriter();
            // Synchronized because the worker's thread writes while this thread reads the text.
            Console.SetOut(TextWriter.Synchronized(written));
            try
            {
                // Process returns as soon as the task is taken; the failure shows up later on the
                // console, so the loop polls up to 500 times, every 10 ms.
                Assert.True(worker.Process(task));
                for (int i = 0; i < 500 && !written.ToString().Contains("NullReferenceException"); i++)
                    Thread.Sleep(10);
            }
            finally
            {
                // Restores the real console even when the wait throws, so later tests write to it
                // again.
                Console.SetOut(console);
            }
            Assert.Contains("NullReferenceException", written.ToString());
        }
    }
}
