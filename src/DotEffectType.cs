/*
 * Defines two effect kinds, Health and Speed, as a plain enum.
 */
using Microsoft.Xna.Framework;

namespace ColonyDefense
{
    public enum DotEffectType
    {
        Health,
        Speed
    }
   
}
