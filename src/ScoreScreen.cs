#region Using Statements
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace AntMission
{
    /// <summary>
    /// Shows the saved high-score table, one entry a line in rank order; cancel closes it. The
    /// table is the one MainMenuScreen seeds and GameplayScreen adds to.
    /// </summary>
    class ScoreScreen : MenuScreen
    {
        #region Fields

        StorageDevice device;

        /// <summary>
        /// The container name and the file name inside it, as the other screens use them.
        /// </summary>
        readonly string HighScoresFilename = "AntMissionData";

        #endregion

        #region Initialization

        public ScoreScreen(StorageDevice device)
            : base("High Scores")
        {
            this.device = device;
        }

        /// <summary>
        /// Reads the table when the screen is added, so it shows the scores as they are now.
        /// </summary>
        public override void LoadContent()
        {
            MainMenuScreen.HighScoreData data;

            using (StorageContainer container = device.OpenContainer(HighScoresFilename))
            using (FileStream stream = File.Open(Path.Combine(container.Path, HighScoresFilename), FileMode.Open, FileAccess.Read))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(MainMenuScreen.HighScoreData));
                data = (MainMenuScreen.HighScoreData)serializer.Deserialize(stream);
            }

            for (int i = 0; i < data.Count; i++)
            {
                MenuEntries.Add(new MenuEntry((i + 1) + ". " + data.PlayerName[i] + "  " + data.Score[i]));
            }

            base.LoadContent();
        }

        #endregion
    }
}
