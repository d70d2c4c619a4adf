/*
 * Builds a small group tree of root, domain, run control and two core groups, and attaches logical
 * cores and threads to the groups. The tests check lookups, membership rules, queries for related
 * logical nodes, searches by name and type, and node replacement. Groups hold logical nodes
 * through AddNode, separately from their GNode children, and the queries read from both.
 */
using System;
using Intel.DAL.Services.TargetTopology;
using Xunit;

namespace TargetTopology.Tests
{
    // Job 3: the group topology.
    public class GroupTopologyTests
    {
        private readonly GNodeRoot _root = new GNodeRoot();
        private readonly GNodeDomain _domain = new GNodeDomain { Name = "d0" };
        private readonly GNodeRunControl _runControl = new GNodeRunControl { Name = "rc" };
        private readonly GNodeCoreGroup _big = new GNodeCoreGroup { Name = "Big" };
        private readonly GNodeCoreGroup _small = new GNodeCoreGroup { Name = "Small" };

        private readonly LNodeCore _core0 = new LNodeCore { CoreID = 0 };
        private readonly LNodeCore _core1 = new LNodeCore { CoreID = 1 };
        private readonly LNodeThread _thread0 = new LNodeThread { ThreadID = 0 };
        /// <summary>
        /// Both threads have ThreadID 0, so the asserts below tell them apart by reference, not by
        /// ID.
        /// </summary>
        private readonly LNodeThread _thread1 = new LNodeThread { ThreadID = 0 };

        public GroupTopologyTests()
        {
            _root.AddChild(_domain);
            _domain.AddChild(_runControl);
            _runControl.AddChild(_big);
            _runControl.AddChild(_small);
            _core0.AddChild(_thread0);
            _core1.AddChild(_thread1);
            // Cores join groups through AddNode, which lists them in the group's LNodes.
            _big.AddNode(_core0);
            _small.AddNode(_core1);
        }

        [Fact]
        public void DomainRunControlAndCoreGroupsLeadToTheirThreads()
        {
            // Domain matches the name exactly, so "D0" gives null below, while GetCoreGroupNode
            // ignores case, so "BIG" finds "Big".
            GNodeRunControl runControl = _root.Domain("d0").GetRunControlGroupNode();

            Assert.Same(_runControl, runControl);
            Assert.Same(_big, runControl.GetCoreGroupNode("BIG"));
            Assert.Null(runControl.GetCoreGroupNode("huge"));
            // GetAllThreads on the run control gathers threads through the cores of each core
            // group, in group order.
            Assert.Equal(new[] { _thread0, _thread1 }, runControl.GetAllThreads());
            Assert.Equal(new[] { _thread0 }, _big.GetAllThreads());
            Assert.Equal(new[] { _core1 }, _small.FindRelatedLNodeCores(EEnabledType.ALL_NODES));
            Assert.Null(_root.Domain("D0"));
        }

        [Fact]
        public void AddingTwiceAndRemovingAStrangerThrow()
        {
            // Adding a core that is already present, or removing one that is absent or null,
            // raises TopologyException; only a null add raises ArgumentNullException.
            Assert.Throws<TopologyException>(() => _big.AddNode(_core0));
            Assert.Throws<ArgumentNullException>(() => _big.AddNode(null));
            Assert.Throws<TopologyException>(() => _big.RemoveNode(_core1));
            Assert.Throws<TopologyException>(() => _big.RemoveNode(null));

            _big.RemoveNode(_core0);
            Assert.Empty(_big.LNodes);
        }

        [Fact]
        public void RelatedLNodesWithAndWithoutTheirDescendants()
        {
            // The run control now holds a thread directly, in addition to the cores held by its
            // core groups.
            _runControl.AddNode(_thread1);

            // With false, cores found through child groups still come back, but threads under
            // those cores are not reached, so only the thread held directly is returned.
            Assert.Equal(new LNode[] { _core0, _core1 }, _runControl.FindRelatedLNodes<LNodeCore>(EEnabledType.ALL_NODES, false));
            Assert.Equal(new[] { _thread1 }, _runControl.FindRelatedLNodes<LNodeThread>(EEnabledType.ALL_NODES, false));
            // From the domain, _thread1 appears twice, once under _core1 and once as held by the
            // run control, while the run control's own query returns it only once.
            Assert.Equal(new[] { _thread0, _thread1, _thread1 }, _domain.FindRelatedLNodeThreads(EEnabledType.ALL_NODES));
            Assert.Equal(new[] { _thread0, _thread1 }, _runControl.FindRelatedLNodeThreads(EEnabledType.ALL_NODES));

            // A disabled thread drops out of ENABLED_NODES queries, which leaves _big with none.
            _thread0.Enabled = false;
            Assert.Empty(_big.FindRelatedLNodeThreads(EEnabledType.ENABLED_NODES));
            Assert.Equal(new[] { _thread1 }, _runControl.FindRelatedLNodeThreads(EEnabledType.ENABLED_NODES));
        }

        [Fact]
        public void RunControlGroupMustBeTheOnlyOne()
        {
            // A domain with no run control group is an error.
            var empty = new GNodeDomain { Name = "empty" };
            _root.AddChild(empty);
            Assert.Throws<TopologyException>(() => empty.GetRunControlGroupNode());

            var twice = new GNodeDomain { Name = "twice" };
            _root.AddChild(twice);
            twice.AddChild(new GNodeRunControl { Name = "a" });
            // A second run control counts even when it is disabled, and the error message names
            // both groups.
            twice.AddChild(new GNodeRunControl { Name = "b", Enabled = false });
            TopologyException error = Assert.Throws<TopologyException>(() => twice.GetRunControlGroupNode());
            Assert.Contains("(a, b)", error.Message);
        }

        [Fact]
        public void DescendantsByNameIgnoreCaseAndLeaveOutTheCurrentNode()
        {
            var nested = new GNodeGroup { Name = "big" };
            _small.AddChild(nested);

            // FindDescendants matches names ignoring case, skips the node it starts from, and
            // returns nothing for an empty name.
            Assert.Equal(new GNode[] { _big, nested }, _root.FindDescendants("BIG"));
            Assert.Empty(_big.FindDescendants("big"));
            Assert.Empty(_root.FindDescendants(""));
            Assert.Equal(new GNode[] { _big, _small }, _runControl.FindDescendantsExcludingCurrent<GNodeCoreGroup>(EEnabledType.ALL_NODES));
            // The type search lists descendants depth first, each parent before its children.
            Assert.Equal(new GNode[] { _domain, _runControl, _big, _small, nested }, _root.FindDescendantsExcludingCurrent<GNode>(EEnabledType.ALL_NODES));
        }

        [Fact]
        public void DiscardAndReplaceSelfOfAGroup()
        {
            var replacement = new GNodeCoreGroup();
            // The replacement takes the old group's place among its siblings, its name and its
            // logical nodes, and the old group is left with none.
            _big.ReplaceSelf(replacement);

            Assert.Equal(new Node[] { replacement, _small }, _runControl.Children);
            Assert.Equal("Big", replacement.Name);
            Assert.Equal(new LNode[] { _core0 }, replacement.LNodes);
            Assert.Empty(_big.LNodes);
            // Replacing the root throws ApplicationException and leaves its children in place.
            Assert.Throws<ApplicationException>(() => _root.ReplaceSelf(new GNodeRoot()));
            Assert.Equal(new Node[] { _domain }, _root.Children);

            // Discarding the run control empties the LNodes of the groups under it and marks them
            // as no longer valid.
            _runControl.Discard(false);
            Assert.Empty(_small.LNodes);
            Assert.False(_small.Valid);
        }
    }
}
