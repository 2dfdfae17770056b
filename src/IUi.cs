/*
 * UI element contract: Update and Draw receive GameTime by reference.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ColonyDefense
{
	interface IUi
	{
		void Update(ref GameTime gameTime);
		void Draw(ref GameTime gameTime, ref SpriteBatch sb);
	}
}
