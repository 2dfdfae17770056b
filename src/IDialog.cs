/*
 * Contract for a sized dialog that holds text, updates, draws and reports when it should be
 * removed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ColonyDefense
{
	interface IDialog
	{
		void SetSize(Rectangle _locationRectangle);
		void SetText(string msg, bool _wordWrap, int width);
		void Update(GameTime gameTime);
		void Draw(ref SpriteBatch sb);
		bool GetRemoveMe();
	}
}
