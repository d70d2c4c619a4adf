/*
 * Builds a logical tree from root through domain, package, die and core down to threads, with
 * uncore, chipset and box nodes beside them, plus a small physical JTAG chain. The tests check
 * lookups, related-node queries, links from logical to physical nodes, and discard and replace.
 * Uncore, box and chipset queries find the cores, threads and uncores elsewhere under the same
 * package. A node with no parent finds none.
 */
using System;
using Intel.DAL.Services.TargetTopology;
using Xunit;

namespace TargetTopology.Tests
{
    // Job 2: the logical topology and its links into the physical tree.
    public class LogicalTopologyTests
    {
        private readonly LNodeRoot _root = new LNodeRoot();
        private readonly LNodeDomain _domain = new LNodeDomain { Name = "d0" };
        private readonly LNodePkg _pkg = new LNodePkg { Name = "pkg", Instance = 1 };
        private readonly LNodeDie _die = new LNodeDie { DieID = 0 };
        private readonly LNodeCore _core = new LNodeCore { CoreID = 2, Name = "c2" };
        private readonly LNodeThread _thread0 = new LNodeThread { ThreadID = 0 };
        private readonly LNodeThread _thread1 = new LNodeThread { ThreadID = 1 };
        private readonly LNodeUncore _uncore = new LNodeUncore();
        private readonly LNodeChipset _chipset = new LNodeChipset();
        private readonly LNodeBox _box = new LNodeBox { Name = "box" };

        private readonly PNodeJtag _jtag = new PNodeJtag();
        private readonly PNodeTap _tap = new PNodeTap();

        public LogicalTopologyTests()
        {
            _root.AddChild(_domain);
            _domain.AddChild(_pkg);
            _pkg.AddChild(_die);
            _pkg.AddChild(_chipset);
            _pkg.AddChild(_box);
            _die.AddChild(_core);
            _die.AddChild(_uncore);
            _core.AddChild(_thread0);
            _core.AddChild(_thread1);
            _jtag.AddChild(_tap);
        }

        [Fact]
        public void LookupsWalkFromRootToThread()
        {
            // Each lookup goes down one level: Pkg needs both the exact name and the instance, Die
            // and Core match by ID, and Thread matches by ThreadID.
            Assert.Same(_thread1, _root.Domain("d0").Pkg("pkg", 1).Die(0).Core(2).Thread(1));
            // Package names match case-sensitively, and a matching name with the wrong instance
            // still gives null.
            Assert.Null(_domain.Pkg("PKG", 1));
            Assert.Null(_domain.Pkg("pkg", 0));
            Assert.Null(_pkg.Die(1));
            Assert.Null(_core.Thread(5));
            Assert.Null(_root.Domain("d1"));
            // LoggerID is the type name followed by the node's Name. __repr__ indents two spaces
            // per level and shows the core's ID with its name in quotes.
            Assert.Equal("LNodeCore: c2", _core.LoggerID);
            Assert.Contains("Package ('pkg')" + Environment.NewLine + "      Die" + Environment.NewLine + "        Core 2 ('c2')", _root.__repr__());
        }

        [Fact]
        public void ThreadAndCoreQueries()
        {
            // A thread's related threads are all threads of its core, itself included, and its
            // related uncores come from the same die.
            Assert.Equal(new[] { _thread0, _thread1 }, _thread0.FindRelatedLNodeThreads(EEnabledType.ALL_NODES));
            Assert.Equal(new[] { _core }, _thread0.FindRelatedLNodeCores(EEnabledType.ALL_NODES));
            Assert.Equal(new[] { _uncore }, _thread0.FindRelatedLNodeUncores(EEnabledType.ALL_NODES));
            Assert.Equal(new[] { _core }, _core.FindRelatedLNodeCores(EEnabledType.DISABLED_NODES));
            Assert.Equal(new[] { _uncore }, _core.FindRelatedLNodeUncores(EEnabledType.ALL_NODES));

            // Disabling a thread removes it from ENABLED_NODES results, while its enabled sibling
            // stays.
            _thread1.Enabled = false;
            Assert.Equal(new[] { _thread0 }, _core.FindRelatedLNodeThreads(EEnabledType.ENABLED_NODES));
            _core.Enabled = false;
            Assert.Empty(_thread0.FindRelatedLNodeCores(EEnabledType.ALL_NODES));
            Assert.Throws<NullReferenceException>(() => new LNodeThread().FindRelatedLNodeThreads(EEnabledType.ALL_NODES));
        }

        [Fact]
        public void UncoreBoxAndChipsetQueriesGoUpTheTree()
        {
            Assert.Equal(new[] { _thread0, _thread1 }, _uncore.FindRelatedLNodeThreads(EEnabledType.ALL_NODES));
            Assert.Equal(new[] { _uncore }, _uncore.FindRelatedLNodeUncores(EEnabledType.DISABLED_NODES));
            Assert.Equal(new[] { _core }, _uncore.FindRelatedLNodeCores(EEnabledType.ALL_NODES));
            // The box sits beside the die under the package, and the uncore's box query is empty
            // while the package's query finds the box.
            Assert.Empty(_uncore.FindRelatedLNodeBoxes(EEnabledType.ALL_NODES));

            // From the box, the queries reach the threads, core and uncore under the die beside
            // it.
            Assert.Equal(new[] { _thread0, _thread1 }, _box.FindRelatedLNodeThreads(EEnabledType.ALL_NODES));
            Assert.Equal(new[] { _core }, _box.FindRelatedLNodeCores(EEnabledType.ALL_NODES));
            Assert.Equal(new[] { _uncore }, _box.FindRelatedLNodeUncores(EEnabledType.ALL_NODES));
            Assert.Equal(new[] { _box }, _pkg.FindRelatedLNodeBoxes(EEnabledType.ALL_NODES));

            Assert.Equal(new[] { _thread0, _thread1 }, _chipset.FindRelatedLNodeThreads(EEnabledType.ALL_NODES));
            Assert.Equal(new[] { _uncore }, _chipset.FindRelatedLNodeUncores(EEnabledType.ALL_NODES));
            Assert.Equal(new[] { _core }, _chipset.FindRelatedLNodeCores(EEnabledType.ALL_NODES));
            // A chipset with no parent returns empty lists rather than throwing.
            var loose = new LNodeChipset();
            Assert.Empty(loose.FindRelatedLNodeThreads(EEnabledType.ALL_NODES));
            Assert.Empty(loose.FindRelatedLNodeCores(EEnabledType.ALL_NODES));
            Assert.Empty(loose.FindRelatedLNodeUncores(EEnabledType.ALL_NODES));
        }

        [Fact]
        public void LogicalReferencesToAPhysicalSubtree()
        {
            // The core links to the whole chain and the first thread to a tap inside it, while the
            // second thread and the uncore link to pins, OBS and I2C nodes.
            _core.Jtag = _jtag;
            _thread0.Jtag = _tap;
            _thread1.Pins = new PNodePins();
            _uncore.Obs = new PNodeObs();
            _uncore.I2c = new PNodeI2c();

            // With true, only nodes linked to the chain itself are returned. With false, links to
            // nodes under the chain count too, so _thread0 joins through the tap.
            Assert.Equal(new LNode[] { _core }, _jtag.FindAllLogicalReferences(true, _root));
            Assert.Equal(new LNode[] { _core, _thread0 }, _jtag.FindAllLogicalReferences(false, _root));
            // The second argument is where the logical search starts: from _core it still finds
            // _thread0 below, and null finds nothing.
            Assert.Equal(new LNode[] { _thread0 }, _tap.FindAllLogicalReferences(false, _core));
            Assert.Equal(new LNode[] { _uncore }, _uncore.I2c.FindAllLogicalReferences(true, _root));
            Assert.Equal(new LNode[] { _uncore }, _uncore.Obs.FindAllLogicalReferences(true, _root));
            Assert.Equal(new LNode[] { _thread1 }, _thread1.Pins.FindAllLogicalReferences(true, _root));
            Assert.Empty(_jtag.FindAllLogicalReferences(false, null));
            // JtagLink holds the GlobalId of the linked physical node.
            Assert.Equal(_tap.GlobalId, _thread0.JtagLink);
        }

        [Fact]
        public void DiscardClearsTheLinksOfTheWholeSubtree()
        {
            _core.Jtag = _jtag;
            _thread0.Jtag = _tap;

            // Discarding the die clears the links held anywhere under it, invalidates its logical
            // descendants and empties its children. The physical chain keeps its shape.
            _die.Discard(false);

            Assert.Null(_core.Jtag);
            Assert.Null(_thread0.Jtag);
            Assert.Null(_thread0.JtagLink);
            Assert.False(_core.Valid);
            Assert.Empty(_die.Children);
            Assert.Same(_jtag, _tap.Parent);
        }

        [Fact]
        public void ReplaceSelfMovesChildrenAndKeepsTheLinksOnTheNewNode()
        {
            _core.Jtag = _tap;
            var newCore = new LNodeCore { CoreID = 2 };
            var newUncore = new LNodeUncore();

            // The new core takes the old one's slot, its threads and its Jtag link, and the old
            // core is left with no link and marked invalid.
            _core.ReplaceSelf(newCore);

            Assert.Equal(new Node[] { newCore, _uncore }, _die.Children);
            Assert.Equal(new Node[] { _thread0, _thread1 }, newCore.Children);
            Assert.Same(_tap, newCore.Jtag);
            Assert.Null(_core.Jtag);
            Assert.False(_core.Valid);
            // Replacing the uncore with the core that is now in the tree, or replacing the root,
            // throws ApplicationException, and the root keeps its domain.
            Assert.Throws<ApplicationException>(() => _uncore.ReplaceSelf(newCore));
            Assert.Throws<ApplicationException>(() => _root.ReplaceSelf(new LNodeRoot()));
            Assert.Equal(new Node[] { _domain }, _root.Children);
        }
    }
}
