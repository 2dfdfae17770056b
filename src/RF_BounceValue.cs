using Microsoft.Xna.Framework;

namespace ColonyDefense
{
    /// <summary>
    /// Moves result from "from" to "to" over duration milliseconds, then back, over and over.
    /// </summary>
    class RF_BounceValue
    {
        public float result;

        float from;
        float to;
        float duration;
        float elapsedTime;
        bool rising;
        // Kept as given; nothing is reported to it.
        IActionListener listener;

        public RF_BounceValue()
        {
        }

        public void init(float _from, float _to, float _duration, IActionListener _listener)
        {
            from = _from;
            to = _to;
            duration = _duration;
            listener = _listener;
            elapsedTime = 0f;
            rising = true;
            result = from;
        }

        public void Update(ref GameTime gameTime)
        {
            elapsedTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            if (elapsedTime >= duration)
            {
                elapsedTime -= duration;
                rising = !rising;
            }

            float amount = elapsedTime / duration;
            if (rising)
                result = from + (to - from) * amount;
            else
                result = to + (from - to) * amount;
        }
    }
}
