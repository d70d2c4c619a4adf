/*
 * Root group node that finds a GNodeDomain among its direct children by name, returning null when
 * none matches.
 */
using System;

namespace Intel.DAL.Services.TargetTopology
{
    [Serializable]
    public class GNodeRoot : GNode
    {
        public GNodeDomain Domain(string name)
        {
            foreach (Node child in Children)
            {
                if (child is GNodeDomain)
                {
                    GNodeDomain childDomain = child as GNodeDomain;
                    // The == comparison is ordinal and case-sensitive, and nested domains are
                    // never searched.
                    if (childDomain.Name == name)
                    {
                        return childDomain;
                    }
                }
            }
            return null;
        }
    }
}
