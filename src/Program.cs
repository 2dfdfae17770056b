/*
 * Runs the game, disposing of it when Run returns, and defines Dots, which counts timed ticks of
 * an effect and reports a speed factor while a Speed effect lasts.
 */
namespace ColonyDefense {
    /// <summary>
    /// The main class.
    /// </summary>
    static class Program {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args) {
            using (Game1 game = new Game1())
                game.Run();
        }
    }

    class Dots {
        public DotEffectType effectType;
        private int tickCount, maxTickCount;
        private float tickDuration, damagePerTick, elapsedTime;
        public bool active;

        public Dots() {
            active = false;
        }

        public void Initialize(DotEffectType damageType, float damageAmount, int ticks, float durationPerTick) {
            effectType = damageType;
            tickCount = 0; maxTickCount = ticks;
            tickDuration = durationPerTick;
            damagePerTick = damageAmount;
            elapsedTime = 0.0f;
            active = true;
        }

        /// <summary>
        /// A completed tick resets elapsed time to zero and drops any overshoot: with a 1 s tick,
        /// two 0.6 s calls reach 1.2, count one tick and restart at 0. After maxTickCount ticks the
        /// effect goes inactive; a Speed effect then returns 1, and other types always return 0.
        /// </summary>
        public float Update(float duration) {
            elapsedTime += duration;
            if (elapsedTime >= tickDuration) {
                elapsedTime = 0.0f;
                tickCount++;
                if (tickCount >= maxTickCount)
                    active = false;
            }

            if (!active) {
                if (effectType == DotEffectType.Speed) {
                    return 1.0f;
                }
                return 0.0f;
            }
            if (active && effectType == DotEffectType.Speed) {
                return damagePerTick;
            }
            return 0.0f;
        }

        public Dots Clone() {
            // All fields are value types, so the shallow copy runs independently of the original.
            return (Dots)this.MemberwiseClone();
        }
    }
}
