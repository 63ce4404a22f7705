/*
 * Single-player save record: Level, AwardmentMask, and ten top-time and top-player slots.
 */
namespace ZenriTec.Storage {
    public class SpSaveData {
        public int Level = 0;
        public int AwardmentMask = 0;

        public double[] LevelTopTime = new double[10];
        public string[] LevelTopPlayer = new string[10];
    }
}
