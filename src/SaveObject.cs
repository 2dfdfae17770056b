/*
 * Serializable save record holding a single Talent field.
 */
using System;
using System.Xml.Serialization;

namespace ColonyDefense
{
    [Serializable]
    public class SaveObject
    {
        public Talent TowerCost;

        public SaveObject()
        {
        }
    }
}
