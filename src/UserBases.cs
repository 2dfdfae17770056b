/*
 * Adds a population count to an Actor, starting at 0. DamageBase subtracts damage and floors the
 * result at zero; for example, a population of 10 hit for 15 becomes 0. SetPopulation stores any
 * value unchecked, and a negative d in DamageBase raises the population.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace ColonyDefense
{
    class UserBases : Actor
    {
        private int population;

        public void SetPopulation(int p)
        {
            population = p;
        }

        public int GetPopulation()
        {
            return population;
        }

        public void DamageBase(int d)
        {

            
                population -= d;
                
            if (population < 0)
            {
                population = 0;
            }
            
        }
        

        
    }
}
