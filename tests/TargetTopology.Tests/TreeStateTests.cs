/*
 * Exercises the tree node model with a root, domain "d0", core 0 and threads 0 and 1. Tests show
 * how the Enabled, Invisible and Valid flags spread through parents and children, and that a node
 * can sit in only one place in a tree. They also cover case-insensitive tag matching, searches by
 * type, depth and ancestry, and how the unique tdef key is built.
 */
using System;
using System.Collections.Generic;
using Intel.DAL.Services.TargetTopology;
using Xunit;

namespace TargetTopology.Tests
{
    // Job 4: tree state and search.
    public class TreeStateTests
    {
        private readonly LNodeRoot _root = new LNodeRoot();
        private readonly LNodeDomain _domain = new LNodeDomain { Name = "d0" };
        private readonly LNodeCore _core = new LNodeCore { CoreID = 0 };
        private readonly LNodeThread _thread0 = new LNodeThread { ThreadID = 0 };
        private readonly LNodeThread _thread1 = new LNodeThread { ThreadID = 1 };

        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts from this same untouched
        /// four-level tree.
        /// </summary>
        public TreeStateTests()
        {
            _root.AddChild(_domain);
            _domain.AddChild(_core);
            _core.AddChild(_thread0);
            _core.AddChild(_thread1);
        }

        [Fact]
        public void DisablingASubtreeHidesItFromTheEnabledSearch()
        {
            // Disabling the core also disables both threads. DISABLED_NODES then returns them in
            // child order, ENABLED_NODES returns none and ALL_NODES returns both.
            _core.Enabled = false;

            Assert.False(_thread1.Enabled);
            Assert.Equal(new[] { _thread0, _thread1 }, _root.FindDescendants<LNodeThread>(EEnabledType.DISABLED_NODES));
            Assert.Empty(_root.FindDescendants<LNodeThread>(EEnabledType.ENABLED_NODES));
            Assert.Equal(2, _root.FindDescendants<LNodeThread>(EEnabledType.ALL_NODES).Count);
            // A child can't be enabled while its parent is disabled. Enabling the core again
            // doesn't enable the threads, so after only thread0 is enabled, thread0 alone is
            // found.
            Assert.Throws<ApplicationException>(() => _thread0.Enabled = true);

            _core.Enabled = true;
            _thread0.Enabled = true;
            Assert.Equal(new[] { _thread0 }, _root.FindDescendants<LNodeThread>(EEnabledType.ENABLED_NODES));

            // A node added under a disabled parent is disabled at once when attached.
            var late = new LNodeThread();
            _core.Enabled = false;
            _core.AddChild(late);
            Assert.False(late.Enabled);
        }

        [Fact]
        public void InvisibleSubtreesLeaveTheDebugText()
        {
            // The debug text indents two spaces per level and shows the domain as Target with its
            // name quoted.
            Assert.Equal(string.Join(Environment.NewLine, "Root", "  Target ('d0')", "    Core 0", "      Thread 0", "      Thread 1"), _root.__repr__());

            _thread0.Invisible = true;
            Assert.DoesNotContain("Thread 0", _root.__repr__());

            // Hiding the core also hides its threads and drops them from the text. The parent must
            // be made visible first, because the thread's setter throws while its parent is
            // hidden.
            _core.Invisible = true;
            Assert.True(_thread1.Invisible);
            Assert.Equal("Root" + Environment.NewLine + "  Target ('d0')", _root.__repr__());
            Assert.Throws<ApplicationException>(() => _thread1.Invisible = false);
            _core.Invisible = false;
            _thread1.Invisible = false;
            Assert.Contains("Thread 1", _root.__repr__());
        }

        [Fact]
        public void ValidityGoesDownWhenLostAndUpWhenGained()
        {
            // Invalidating the core invalidates its threads, and invalid nodes are left out even
            // of ALL_NODES searches.
            _core.Valid = false;
            Assert.False(_thread1.Valid);
            Assert.Empty(_root.FindAllDescendants(EEnabledType.ALL_NODES).FindAll(n => n is LNodeThread));

            var dummyParent = new LNodeCore();
            dummyParent.Valid = false;
            var child = new LNodeThread();
            _domain.AddChild(dummyParent);
            dummyParent.AddChild(child);
            Assert.False(child.Valid);

            // Validity also goes up the tree: marking the child valid makes its invalid parent
            // valid too. It doesn't make _thread0 valid again, which stays invalid from the core's
            // earlier change.
            child.Valid = true;
            Assert.True(dummyParent.Valid);
            Assert.False(_thread0.Valid);
        }

        [Fact]
        public void ANodeAppearsOnlyOnceInATree()
        {
            // Adding a node already in the tree, putting an ancestor under its own descendant, or
            // inserting an existing child again all throw. A null child throws
            // ArgumentNullException.
            Assert.Throws<ApplicationException>(() => _domain.AddChild(_thread0));
            Assert.Throws<ApplicationException>(() => _thread0.AddChild(_root));
            Assert.Throws<ApplicationException>(() => _domain.InsertChild(0, _core));
            Assert.Throws<ArgumentNullException>(() => _domain.AddChild((Node)null));

            // MoveNode takes thread1 out of the core and appends it after the domain's existing
            // children. RemoveChild followed by InsertChild at 0 then puts it ahead of thread0.
            _thread1.MoveNode(_domain);
            Assert.Same(_domain, _thread1.Parent);
            Assert.Equal(new Node[] { _core, _thread1 }, _domain.Children);

            _domain.RemoveChild(_thread1);
            _core.InsertChild(0, _thread1);
            Assert.Equal(new Node[] { _thread1, _thread0 }, _core.Children);
        }

        [Fact]
        public void TagsMatchIgnoringCase()
        {
            _core.Tags.Add("Big");
            _core.Tags.Add("fast");

            Assert.True(_core.HasTag("BIG"));
            // An empty tag never matches, and HasAllTags on an empty list returns false.
            Assert.False(_core.HasTag(""));
            Assert.True(_core.HasAnyTag(new List<string> { "slow", "FAST" }));
            Assert.False(_core.HasAnyTag(new List<string> { "slow" }));
            Assert.True(_core.HasAllTags(new List<string> { "big", "Fast" }));
            Assert.False(_core.HasAllTags(new List<string> { "big", "slow" }));
            Assert.False(_core.HasAllTags(new List<string>()));
        }

        [Fact]
        public void SearchesByTypeDepthAndAncestry()
        {
            var uncore = new LNodeUncore();
            _domain.AddChild(uncore);
            uncore.Enabled = false;

            // FindAllDescendants includes the starting node and lists depth-first, parents before
            // children. The disabled uncore appears only under DISABLED_NODES.
            Assert.Equal(new Node[] { _root, _domain, _core, _thread0, _thread1 }, _root.FindAllDescendants(EEnabledType.ENABLED_NODES));
            Assert.Equal(new Node[] { uncore }, _root.FindAllDescendants(EEnabledType.DISABLED_NODES));
            // FindDirectDescendants looks only one level down, so the threads under the core
            // aren't found from the domain.
            Assert.Equal(new Node[] { _core }, _domain.FindDirectDescendants<LNodeCore>(EEnabledType.ALL_NODES));
            Assert.Empty(_domain.FindDirectDescendants<LNodeThread>(EEnabledType.ALL_NODES));
            // Searching by the base type LNode matches every subclass, starting node included.
            Assert.Equal(new Node[] { _domain, _core, _thread0, _thread1, uncore }, _domain.FindDescendantsByType(typeof(LNode), EEnabledType.ALL_NODES));
            Assert.Equal(new Node[] { uncore }, _root.FindDescendantsByType(typeof(LNodeUncore), EEnabledType.DISABLED_NODES));

            Assert.Same(_core, _thread0.FindAncestor<LNodeCore>());
            // FindAncestor starts at the node itself, so the core finds itself. A type with no
            // match gives null.
            Assert.Same(_core, _core.FindAncestor<LNodeCore>());
            Assert.Same(_root, _thread0.FindAncestorByType(typeof(LNodeRoot)));
            Assert.Null(_thread0.FindAncestor<LNodeDie>());
            Assert.True(_root.HasDescendant(_thread1));
            // The uncore is a sibling of the core, not below it.
            Assert.False(_core.HasDescendant(uncore));
        }

        [Fact]
        public void UniqueTdefKeyJoinsTypeSteppingAndSubtypes()
        {
            // The key joins device type and stepping with a dot, so a null type leaves a leading
            // dot.
            Assert.Equal("X.A0", new LNodeThread("X", "A0", 0).GetUniqueTdefKey());
            Assert.Equal(".B1", new LNodeThread(null, "B1", 0).GetUniqueTdefKey());

            var tap = new PNodeTap { DeviceType = "X" };
            Assert.Equal("X", tap.GetUniqueTdefKey());
            // A tap's key stays "X" after Stepping changes and only becomes "X.A0" once
            // _UpdateUniqueTdefKey is called.
            tap.Stepping = "A0";
            Assert.Equal("X", tap.GetUniqueTdefKey());
            tap._UpdateUniqueTdefKey();
            Assert.Equal("X.A0", tap.GetUniqueTdefKey());
        }
    }
}
