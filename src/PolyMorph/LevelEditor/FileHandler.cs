/*
 * Reads and writes level files as plain text under the Levels folder of the directory that was
 * current when the class was first used. Save picks the first free "LevelN.txt" name and returns
 * it without the extension, and Load accepts that name and adds ".txt" itself.
 */
using System;
using System.IO;

namespace PolyMorph.LevelEditor
{
    public static class FileHandler
    {
        private static string workingDir = Directory.GetCurrentDirectory();

        public static string Load(string LevelName)
        {
            // The placeholder the menus show for an empty folder loads as empty text.
            if (LevelName == "No Levels In Folder")
                return "";

            // An empty name means Level0.txt.
            if (LevelName == "")
                LevelName = workingDir + @"/Levels/Level0.txt";
            else
                LevelName = workingDir + @"/Levels/" + LevelName;

            // Example: "Level3" becomes Levels/Level3.txt under the working directory, while
            // "Level3.txt" is used as is.
            if (!LevelName.EndsWith(".txt"))
                LevelName += ".txt";

            try
            {
                StreamReader reader = new StreamReader(LevelName);
                return reader.ReadToEnd();
            }
            catch (Exception)
            {
                // Any read failure, not only a missing file, surfaces with this message.
                throw new Exception("Could Not find Level");
            }
        }

        public static string Save(string LevelData)
        {
            if (!Directory.Exists(workingDir + @"/Levels"))
                Directory.CreateDirectory(workingDir + @"/Levels");

            // Starts at the current file count and steps up past names already taken. For example,
            // with Level0.txt and Level2.txt present the count is 2, Level2 is taken, so Level3 is
            // used.
            int levelNumber = Directory.GetFiles(workingDir + @"/Levels").Length;
            while (File.Exists(workingDir + @"/Levels/Level" + levelNumber + ".txt"))
                levelNumber++;
            StreamWriter writer = new StreamWriter(workingDir + @"/Levels/Level" + levelNumber + ".txt", true);

            // Empty lines are dropped, including the one left after a trailing '\n'.
            string[] lines = LevelData.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i] != "")
                    writer.WriteLine(lines[i]);
            }
            writer.Close();

            return "Level" + levelNumber;
        }
    }
}
