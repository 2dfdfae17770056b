using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using ColonyDefense.Audio;

namespace ColonyDefense
{
    enum TransportStates { Arriving, Arrived, Leaving, Gone }

    /// <summary>
    /// An enemy transport ship. It flies from far out to its spot above a spawn point, waits there
    /// (Here, its energy field drawn) until told to Leave, then flies back out and goes inactive.
    /// Both curves map the share of the flight time (0..1) to the share of the way flown (0..1).
    /// </summary>
    class Transport : Actor
    {
        // A Leave() has no time of its own, so the way out always takes this long.
        const float LeaveTimeMs = 4000f;
        // Sphere radius in model units, multiplied by Scale.
        const float BaseRadius = 30f;

        public int ID;
        public Vector3 direction;
        // The point on the flight path; Position is that point plus any offset the controller
        // added to keep transports apart.
        public Vector3 currentPosition;
        public bool active;
        public bool Here;
        public TransportStates currentState;
        public BoundingSphere boundingSphere;

        Curve arriveCurve;
        Curve leaveCurve;
        Vector3 startPosition;
        Vector3 targetPosition;
        float flightTime;
        float elapsedTime;
        Cue engineCue;

        public Transport(ref Curve _arriveCurve, ref Curve _leaveCurve)
        {
            arriveCurve = _arriveCurve;
            leaveCurve = _leaveCurve;
        }

        /// <summary>
        /// Starts the flight from "from" to target, taking timeMs milliseconds.
        /// </summary>
        public void Arrive(Vector3 from, Vector3 target, float timeMs)
        {
            startPosition = from;
            targetPosition = target;
            flightTime = timeMs;
            elapsedTime = 0f;
            currentPosition = from;
            Position = from;
            boundingSphere = new BoundingSphere(Position, BaseRadius * Scale);
            active = true;
            Here = false;
            currentState = TransportStates.Arriving;
            StartAudio();
        }

        /// <summary>
        /// Flies back out to where the transport came from.
        /// </summary>
        public void Leave()
        {
            flightTime = LeaveTimeMs;
            elapsedTime = 0f;
            Here = false;
            currentState = TransportStates.Leaving;
            StartAudio();
        }

        public void Update(ref GameTime gameTime)
        {
            if (currentState == TransportStates.Arrived || currentState == TransportStates.Gone)
                return;

            elapsedTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            float amount = flightTime > 0f ? elapsedTime / flightTime : 1f;
            if (amount > 1f)
                amount = 1f;

            Vector3 offset = Position - currentPosition;
            if (currentState == TransportStates.Arriving)
                currentPosition = startPosition + (targetPosition - startPosition) * arriveCurve.Evaluate(amount);
            else
                currentPosition = targetPosition + (startPosition - targetPosition) * leaveCurve.Evaluate(amount);
            Position = currentPosition + offset;
            boundingSphere.Center = Position;
            boundingSphere.Radius = BaseRadius * Scale;

            if (amount >= 1f)
            {
                StopAudio();
                if (currentState == TransportStates.Arriving)
                {
                    currentState = TransportStates.Arrived;
                    Here = true;
                }
                else
                {
                    currentState = TransportStates.Gone;
                    active = false;
                }
            }
        }

        public void StopAudio()
        {
            if (engineCue != null)
                engineCue.Stop(AudioStopOptions.AsAuthored);
            engineCue = null;
        }

        /// <summary>
        /// The engine loop plays while the transport flies; a stopped cue cannot restart, so each
        /// flight gets a new one.
        /// </summary>
        private void StartAudio()
        {
            StopAudio();
            engineCue = SoundInterface.GetSfxCue(GamePlaySFX.SFX_Transports_EngineLoop);
            if (engineCue != null)
                engineCue.Play();
        }
    }
}
