/*
 * Contract for a per-frame updated object that reports whether it is active and holds an
 * IActionListener.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ColonyDefense
{
    public interface IActionEvent
    {
        void Update(ref GameTime gameTime);
        void SetListener(IActionListener listener);
        IActionListener GetListener();
        bool IsActive();
    }

}
