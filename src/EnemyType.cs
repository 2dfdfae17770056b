/*
 * Enumerates ground, air, boss and splitter enemy kinds, numbered from zero, with NULL declared
 * last as value 13.
 */
using Microsoft.Xna.Framework;

namespace ColonyDefense
{
    public enum EnemyType
    {
        NormalGround,
        FastGround,
        SlowGround,
        NormalAir,
        FastAir,
        SlowAir,
        Immune,
        Splitter,
        BossGround,
        BossFast,
        BossAir,
        SplitterLeft,
        SplitterRight,
        NULL
    }
}
