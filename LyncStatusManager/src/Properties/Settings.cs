/*
 * Adds an empty public constructor to the partial settings class.
 */
using Microsoft.Lync.Model;
using Common.RegistryOperations;
using Common;
using System.Timers;

namespace LyncStatusManager.Properties {
    internal sealed partial class Settings 
    {
        
        public Settings () 
        {
        }

    }
}
