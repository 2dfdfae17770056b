/*
 * Pairs an IActionEvent command with a flag that records whether a callback is enabled for it.
 */
using Microsoft.Xna.Framework;

namespace ColonyDefense
{
    class ScriptNode
    {
        public bool callbackEnabled;
        public enum NodeType { COMMAND, EVENT };
        public IActionEvent Command;
        
        public ScriptNode(IActionEvent command, bool callback)
        {
            callbackEnabled = callback;
            this.Command = command;
        }
    }
}
