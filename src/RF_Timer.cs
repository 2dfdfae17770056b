using Microsoft.Xna.Framework;

namespace ColonyDefense
{
    /// <summary>
    /// One-shot countdown in milliseconds. init arms it; once elapsedTime reaches duration it goes
    /// inactive and calls its listener once. The listener may re-arm it from CallBack.
    /// </summary>
    class RF_Timer : IActionEvent
    {
        public bool active;
        // startTime and endTime are kept as given; only duration drives the countdown.
        public float startTime;
        public float endTime;
        public float duration;
        public float elapsedTime;

        IActionListener listener;

        public RF_Timer()
        {
        }

        public void init(float start, float end, float _duration, IActionListener _listener)
        {
            startTime = start;
            endTime = end;
            duration = _duration;
            elapsedTime = 0f;
            listener = _listener;
            active = true;
        }

        public void Update(ref GameTime gameTime)
        {
            if (!active)
                return;

            elapsedTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            if (elapsedTime >= duration)
            {
                // Cleared before the call, so a listener that re-arms the timer keeps it running.
                active = false;
                if (listener != null)
                    listener.CallBack(this);
            }
        }

        public void SetListener(IActionListener _listener)
        {
            listener = _listener;
        }

        public IActionListener GetListener()
        {
            return listener;
        }

        public bool IsActive()
        {
            return active;
        }
    }
}
