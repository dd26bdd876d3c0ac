using UnityEngine;

public class GlobalConstants : MonoBehaviour {
    /// <summary>
    /// NUM_STATS comes last, so its value equals the number of types above it. Add new members
    /// before it; the same holds for the enums below.
    /// </summary>
    public enum CubeType {
        Cube_Red,
        Cube_Yellow,
        Cube_Blue,
        Cube_Green,
        Cube_Purple,
        Cube_Special_A,
        Cube_Base,
        NUM_STATS
    }

    public enum ItemType {
        ItemType_Gauge,
        ItemType_Same,
        ItemType_Time,
        NUM_STATS
    }

    public enum GameMode {
        GameMode_3Match,
        GameMode_3MatchWithSpecial,
        NUM_STATS
    }

    /// <summary>
    /// chance is a weight relative to the other entries of the stage, not a percentage. ItemsCtrl
    /// sums the weights, and a weight of 0 is never picked.
    /// </summary>
    [System.Serializable]
    public struct ItemChance {
        public ItemType type;
        public int chance;
    }


    [System.Serializable]
    public struct Stage {
        public int stageNum;                    // Stage Num

        public string stageName;                // Stage Name

        public GameMode gameMode;               // game mode

        public int initLines;                   // init count of lines

        public int initCubeTypes;               // cube type num

        public int clearCubeNum;                // clear cube num

        public bool cubeComing;                 // Flag of cube is coming
        public float cubeComingInterval;        // Cube coming interval

        public bool cubeMoveLeftRight;          // Flag of moveing screen cubes toward left and right
        public float cubeMoveLeftRightSpeed;    // Moveing speed

        public bool meteor;                     
        public float meteorSpeed;                 
        public float meteorBasicInterval;       
        public float meteorChance;              
        
        public bool commonShip;                   
        public float commonShipSpeed;           
        public float commonShipBasicInterval;   
        public float commonShipChance;          
        
        public bool ufo;                        
        public float ufoSpeed;                    
        public float ufoBasicInterval;          
        public float ufoChance;

        /// <summary>
        /// An empty array turns item spawning off for this stage.
        /// </summary>
        public ItemChance[] itemsChance;
    }
    
    [System.Serializable]
    public struct Coord {
        public int x;
        public int y;
    }

    [System.Serializable]
    public struct User {
        /// <summary>
        /// PlayerPrefs.GetInt yields 0 for a missing key, so 0 here means nothing has been saved
        /// yet.
        /// </summary>
        public int inited;          // User기초 정보 초기화 여부

        public int stage;           // 해방된 스테이지

        public int tutorial0;       // Title Tutorial
        public int tutorial1;       // Tutorial
        public int tutorial2;       // Special Stage1 Tutorial
        public int tutorial3;       // Special Stage2 Tutorial
        public int tutorial4;       // Special Stage3 Tutorial
    }
}
