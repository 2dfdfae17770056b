using System.Xml;

namespace ColonyDefense
{
    /// <summary>
    /// Per-level data read from Content/Common/XML/Level&lt;N&gt;.xml. credits and population are
    /// the live level state; the managers change them during play.
    /// </summary>
    class Commons
    {
        public int levelID;
        public string levelName;
        public int credits;
        public int population;
        // 1-based; GameLevel plays (GamePlayMusic)(musicFile - 1).
        public int musicFile;

        // Asset names for the planet and its collision model.
        public string PlanetTextureName;
        public string pathTexture;
        public string normalTexture;
        public string collisionMesh;

        public float planetTextureRepeat;
        public float planetDetailTextureRepeat;

        public Commons()
        {
        }

        /// <summary>
        /// name is "Level" + N. The elements are read in file order, as TowerManager reads its XML.
        /// </summary>
        public void LoadCommons(string name)
        {
            XmlReader reader = XmlReader.Create("Content/Common/XML/" + name + ".xml");

            reader.ReadToFollowing("LevelID");
            levelID = reader.ReadElementContentAsInt();
            reader.ReadToFollowing("LevelName");
            levelName = reader.ReadElementContentAsString();
            reader.ReadToFollowing("Credits");
            credits = reader.ReadElementContentAsInt();
            reader.ReadToFollowing("Population");
            population = reader.ReadElementContentAsInt();
            reader.ReadToFollowing("MusicFile");
            musicFile = reader.ReadElementContentAsInt();
            reader.ReadToFollowing("PlanetTexture");
            PlanetTextureName = reader.ReadElementContentAsString();
            reader.ReadToFollowing("PathTexture");
            pathTexture = reader.ReadElementContentAsString();
            reader.ReadToFollowing("NormalTexture");
            normalTexture = reader.ReadElementContentAsString();
            reader.ReadToFollowing("CollisionMesh");
            collisionMesh = reader.ReadElementContentAsString();
            reader.ReadToFollowing("PlanetTextureRepeat");
            planetTextureRepeat = reader.ReadElementContentAsFloat();
            reader.ReadToFollowing("PlanetDetailTextureRepeat");
            planetDetailTextureRepeat = reader.ReadElementContentAsFloat();

            reader.Close();
        }
    }
}
