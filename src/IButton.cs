/*
 * Internal contract with a single Draw method that takes GameTime by reference.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace ColonyDefense
{
    interface IButton
    {
        void Draw(ref GameTime gameTime);
    }
}
