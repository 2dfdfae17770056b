/*
 * Keeps the screen manager supplied at construction so game-wide services can reach it later.
 */
using System.Xml.Serialization;

using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ColonyDefense {
    class CDGameServices {

        private ScreenManager screenManager;
        private StorageDevice storageDevice;

        #region Constructor
        /// <summary>
        /// Only the reference held at call time is stored, so later reassigning the caller's
        /// variable does not change this field.
        /// </summary>
        public CDGameServices(ref ScreenManager _screenManager) {
            this.screenManager = _screenManager;
        }
        #endregion

        public string GetSavesDirectory() {
            return null;
        }
    }
}
