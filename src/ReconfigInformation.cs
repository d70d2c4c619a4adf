/*
 * Serializable value pairing a domain name with a flag saying whether trees changed.
 */
using System;

namespace Intel.DAL.Services.TargetTopology
{
    [Serializable]
    public struct ReconfigInformation
    {
        public string Domain;
        public bool TreesHaveChanged;
    }
}
