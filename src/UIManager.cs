/*
 * Keeps the input manager, graphics device and content manager it is given, plus a button list
 * that starts empty and a separate d-pad button field. SetUpButtons adds a single Button with a
 * null parent to the list. Update and Draw have empty bodies.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;


namespace ColonyDefense
{
    class UIManager : IUi
    {
        InputManager input;
        GraphicsDevice graphics;
        ContentManager content;

        List<Button> Buttons; //these are all the buttons we have active

        Button DPadButton;

        public UIManager(ref InputManager _input, ref GraphicsDevice _graphics, ref ContentManager _content)
        {
            input = _input;
            graphics = _graphics;
            content = _content;

            Buttons = new List<Button>();
            
        }

        void SetUpButtons()
        {
            Button b = new Button();
            b.SetParent(null);
            Buttons.Add(b);

        }

        public void Update(ref GameTime gameTime)
        {
        }

        public void Draw(ref GameTime gameTime, ref SpriteBatch sb)
        {
        }
    }
}
