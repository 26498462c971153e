/*
 * Holds the static tables that describe football formations on a pitch grid of 9 rows by 7
 * columns, and turns them into lookups for other code. Each of the 16 player positions is one bit
 * in an int, so a set of positions is a bitwise OR mask. posarray lists those bits in the same
 * order as the first index of Grid_outtapos_multi. MakeGridPos folds that per-position table into
 * the two shared mask grids g_black_gridpos and g_orange_gridpos, which stay all zero until it
 * runs. Formations are addressed by an index from 0 to 27, and GetName, GetFormation and
 * GetFormationPositionGrid each use that same index to read the name arrays, g_formations and the
 * defender counts.
 */
using System.Collections.Generic;
using cyberio;
using UnityEngine;
using UnityEngine.Assertions;

namespace cyberio
{
    /// <summary>
    /// One cell of a formation grid, tagged with its row, its column and two flags derived from the
    /// column.
    /// </summary>
    public class FormationPosition
    {
        /// <summary>
        /// Both flags are computed once, here, from c. For c from 0 to 6 exactly one of them is
        /// true; for any other column both are false.
        /// </summary>
        public FormationPosition(int r, int c)
        {
            col = c;
            row = r;

            // Columns 2, 3 and 4 are the middle three of the seven grid columns.
            isCenterBack = col == 2 || col == 3 || col == 4;
            isOnSide = (col == 0 || col == 1 || col == 5 || col == 6); //almost the same as above, but col 1,5 are not in above
        }

        /// <summary>
        /// Column index, from 0 to GRID_NUM_COLS - 1 when built by FormationPositionGrid from the
        /// tables below. Assigning it after construction does not update isCenterBack or isOnSide.
        /// </summary>
        public int col;

        /// <summary>
        /// Row index, from 0 to GRID_NUM_ROWS - 1 for the grids built from the 9 by 7 tables in
        /// this class.
        /// </summary>
        public int row;

        /// <summary>
        /// Set only by the constructor, as is isOnSide; see the note on col.
        /// </summary>
        public bool isCenterBack;

        public bool isOnSide;
    }

    /// <summary>
    /// Wraps a two-dimensional array of FormationPosition objects with the same shape as the int
    /// array it is built from.
    /// </summary>
    public class FormationPositionGrid
    {
        /// <summary>
        /// The new grid copies the shape of gridPos: each cell [r, c] gets a fresh
        /// FormationPosition for that row and column. A 9 by 7 input therefore yields 63 objects,
        /// and a 0 by 0 input yields an empty grid.
        /// </summary>
        public FormationPositionGrid(int[,] gridPos)
        {
            // GetLength(0) is the row count and GetLength(1) the column count, matching the [r, c]
            // order the loops and FormationPosition use.
            g_formation_grid_position = new FormationPosition[gridPos.GetLength(0), gridPos.GetLength(1)];
            for (int r = 0; r < gridPos.GetLength(0); r++)
            {
                for (int c = 0; c < gridPos.GetLength(1); c++)
                {
                    g_formation_grid_position[r, c] = new FormationPosition(r, c);
                }
            }
            
        }
        /// <summary>
        /// Indexed [row, column] and filled once by the constructor. Anyone holding the same
        /// FormationPositionGrid sees the same objects.
        /// </summary>
        public FormationPosition[,] g_formation_grid_position;
    }
    
    /// <summary>
    /// Every member is static, so all callers share the same arrays, dictionaries and grids.
    /// </summary>
    public class FormationData : MonoBehaviour
    {
        /// <summary>
        /// Matches the 16 position bits below, the length of posarray and the first dimension of
        /// Grid_outtapos_multi. Changing one without the others breaks the pairing MakeGridPos
        /// depends on.
        /// </summary>
        public const byte NUM_POSITIONS = 16;
        /// <summary>
        /// Row count of every grid here. It is the second dimension of Grid_outtapos_multi and the
        /// first dimension of the mask grids.
        /// </summary>
        public const byte GRID_NUM_ROWS = 9;
        /// <summary>
        /// Column count. FormationPosition treats columns 2 to 4 as the middle and 0, 1, 5, 6 as
        /// the sides.
        /// </summary>
        public const byte GRID_NUM_COLS = 7;
        
        //positions
        public static int PLAYER_POS_GK = 1 << 0; // GK
        /// <summary>
        /// Each position is a distinct single bit, from 1 &lt;&lt; 0 up to 1 &lt;&lt; 15, so masks
        /// combine with | and test with &amp;. For example, DL | DML | DR | DMR is 2 + 16 + 8 + 64
        /// = 90.
        /// </summary>
        public static int PLAYER_POS_DL = 1 << 1; // DL
        public static int PLAYER_POS_DC = 1 << 2; // DC
        public static int PLAYER_POS_DR = 1 << 3; // DR
        public static int PLAYER_POS_DML = 1 << 4; // DML
        public static int PLAYER_POS_DMC = 1 << 5; // DMC
        public static int PLAYER_POS_DMR = 1 << 6; // DMR
        public static int PLAYER_POS_ML = 1 << 7; // ML
        public static int PLAYER_POS_MC = 1 << 8; // MC
        public static int PLAYER_POS_MR = 1 << 9; // MR
        public static int PLAYER_POS_AML = 1 << 10; // AML
        public static int PLAYER_POS_AMC = 1 << 11; // AMC
        public static int PLAYER_POS_AMR = 1 << 12; // AMR
        public static int PLAYER_POS_FL = 1 << 13; // FL
        public static int PLAYER_POS_FC = 1 << 14; // FC
        public static int PLAYER_POS_FR = 1 << 15; // FR

        /// <summary>
        /// Position bits in bit order, so posarray[n] == 1 &lt;&lt; n, and MakeGridPos pairs slice
        /// n of Grid_outtapos_multi with position n. Static field initializers run in textual
        /// order, so the PLAYER_POS fields must stay declared above this array and the dictionaries
        /// that read them.
        /// </summary>
        public static int[] posarray = new int[]
        {
            PLAYER_POS_GK,
            PLAYER_POS_DL,
            PLAYER_POS_DC,
            PLAYER_POS_DR,
            PLAYER_POS_DML,
            PLAYER_POS_DMC,
            PLAYER_POS_DMR,
            PLAYER_POS_ML,
            PLAYER_POS_MC,
            PLAYER_POS_MR,
            PLAYER_POS_AML,
            PLAYER_POS_AMC,
            PLAYER_POS_AMR,
            PLAYER_POS_FL,
            PLAYER_POS_FC,
            PLAYER_POS_FR
        };

        /// <summary>
        /// An ordering of the formation indices 0 to 27 in which each index appears exactly once.
        /// The entries are indices into dbr_formationNames and g_formations, not positions within
        /// this array.
        /// </summary>
        public static byte[] dbr_formationDisplayOrder = {
            0, 9, 26,
            14, 15,
            19, 20, 22,
            2, 11, 12,
            24,
            1, 10, 27,
            13, 4, 7,
            17, 18, 3,
            16, 21, 23,
            6, 25, 8, 5
        };

        /// <summary>
        /// 28 names indexed by formation id. GetName reads it directly, so its length must stay
        /// equal to dbr_chinaFormationNames and to g_formations.
        /// </summary>
        public static string[] dbr_formationNames = new string[] {
            "4-4-2 A", "4-3-3 A", "4-5-1 A", "3-4-3", "3-5-2", "3-3-4", "5-4-1 A", "5-3-2 A", "5-2-3", "4-4-2 B",
            "4-3-3 B", "4-5-1 B", "4-2-3-1 A", "4-3-2-1", "4-4-1-1", "4-3-1-2", "3-4-1-2", "5-3-2 B", "5-3-2 C", "4-2-4",
            "4-2-2-2", "3-4-2-1", "4-1-3-2", "3-2-2-2-1", "4-2-3-1 B", "5-4-1 B", "4-4-2 C", "3-1-3-3"
        };

        /// <summary>
        /// Returns the display name of a formation with four words run through translation. An
        /// index outside 0 to 27 throws IndexOutOfRangeException from the array lookup. Ids listed
        /// in invalidFormationIds still get a name.
        /// </summary>
        public static string GetName (int formationIndex)
        {
            // Pairs of a word that may appear in a name with the key suffix of its translated
            // text. The key passed to Translation.GetText is "string-" plus the second entry, for
            // example "string-inst-wingers".
            string[][] formationWordsToTranslate = new string[][]
            {
                new string[] { "Wingers", "inst-wingers"},
                new string[] { "Diamond", "inst-diamond"},
                new string[] { "Defensive", "inst-defensive"},
                new string[] { "Sweeper", "inst-sweeper"},
            };
            
            string formationTranslation;
            // The alternative name table is used only when both conditions hold. A China build
            // whose saved language is "en_EN" still uses dbr_formationNames.
            if (Game.instance.IsChinaBuild && Translation.GetSavedLanguage() != "en_EN")
            {
                // Both name arrays hold 28 entries, so any id valid for one is valid for the
                // other.
                formationTranslation = dbr_chinaFormationNames[formationIndex];
            }
            else
            {
                formationTranslation = dbr_formationNames[formationIndex];
            }

            // The four replacements run in array order, each on the output of the previous one.
            // Every call therefore makes four GetText lookups, whether or not the name contains
            // the word.
            for (int i = 0; i < formationWordsToTranslate.Length; i++)
            {
                string placeholder = formationWordsToTranslate[i][0];
                string key = formationWordsToTranslate[i][1];
                string replace = Translation.GetText("string-" + key);
                
                // Each pass builds a single-entry dictionary that maps the placeholder word to its
                // translated text.
                formationTranslation = Translation.TemplateReplace(formationTranslation,
                    new Dictionary<string, string> { {placeholder, replace} });
                
            }
            
            
            return formationTranslation;
        }
        
        /// <summary>
        /// The index-for-index counterpart of dbr_formationNames, read by GetName under the
        /// condition above. Adding a formation needs an entry at the same index in both arrays.
        /// </summary>
        public static string[] dbr_chinaFormationNames = new string[] {
            "4-4-2", "4-3-3", "4-5-1", "3-4-3", "3-5-2", "3-3-4", "5-4-1", "5-3-2 A", "5-2-3", "4-4-2菱形",
            "4-3-3靠边", "4-5-1防守", "4-2-3-1", "4-3-2-1", "4-4-1-1", "4-3-1-2", "3-4-1-2", "5-3-2", "5-3-2 C", "4-2-4",
            "4-2-2-2", "3-4-2-1", "4-1-3-2", "3-2-2-2-1", "4-2-3-1靠边", "5-4-1 B", "4-4-2集中", "3-1-3-3"
        };

        /// <summary>
        /// Per-cell position masks, indexed [row, column]. MakeGridPos fills them with the bit of
        /// every position whose slice of Grid_outtapos_multi holds 0 at that cell; they stay all
        /// zero until it runs.
        /// </summary>
        public static int[,] g_black_gridpos = new int[GRID_NUM_ROWS, GRID_NUM_COLS];

        /// <summary>
        /// Per-cell masks for the cells whose value in Grid_outtapos_multi is 1 to 14, also built
        /// by MakeGridPos. Since a value cannot be both 0 and nonzero, a cell never gets the same
        /// bit here and in g_black_gridpos.
        /// </summary>
        public static int[,] g_orange_gridpos = new int[GRID_NUM_ROWS, GRID_NUM_COLS];

        /// <summary>
        /// An ordered list of other positions for each of the 16 positions. No list contains its
        /// own key, and GK's list is empty. Lists hold single bits and can be wider than the strict
        /// masks below: DC lists DMC, DL and DR here, while alternative_positions_strict maps DC
        /// only to itself. A duplicate key would make the initializer throw when the class is first
        /// used.
        /// </summary>
        public static Dictionary<int, List<int>> alternative_positions = new Dictionary<int, List<int>>()
        {
            {PLAYER_POS_GK, new List<int>() { }},
            {PLAYER_POS_DL, new List<int>() { PLAYER_POS_DML, PLAYER_POS_DR, PLAYER_POS_DMR, PLAYER_POS_DC }},
            {PLAYER_POS_DR, new List<int>() { PLAYER_POS_DMR, PLAYER_POS_DL, PLAYER_POS_DML, PLAYER_POS_DC }},
            {PLAYER_POS_DC, new List<int>() { PLAYER_POS_DMC, PLAYER_POS_DL, PLAYER_POS_DR }},
            {PLAYER_POS_DML, new List<int>() { PLAYER_POS_DL, PLAYER_POS_DMR, PLAYER_POS_DR, PLAYER_POS_AML, PLAYER_POS_AMR, PLAYER_POS_DMC }},
            {PLAYER_POS_DMR, new List<int>() { PLAYER_POS_DR, PLAYER_POS_DML, PLAYER_POS_DL, PLAYER_POS_AMR, PLAYER_POS_AML, PLAYER_POS_DMC }},
            {PLAYER_POS_DMC, new List<int>() { PLAYER_POS_MC, PLAYER_POS_AMC, PLAYER_POS_DC, PLAYER_POS_DML, PLAYER_POS_DMR }},
            {PLAYER_POS_ML, new List<int>() { PLAYER_POS_DML, PLAYER_POS_MR, PLAYER_POS_DMR, PLAYER_POS_MC, PLAYER_POS_AML, PLAYER_POS_AMR }},
            {PLAYER_POS_MR, new List<int>() { PLAYER_POS_DMR, PLAYER_POS_ML, PLAYER_POS_DML, PLAYER_POS_MC, PLAYER_POS_AMR, PLAYER_POS_AML }},
            {PLAYER_POS_MC, new List<int>() { PLAYER_POS_DMC, PLAYER_POS_AMC, PLAYER_POS_AML, PLAYER_POS_AMR, PLAYER_POS_ML, PLAYER_POS_MR }},
            {PLAYER_POS_AML, new List<int>() { PLAYER_POS_FL, PLAYER_POS_AMR, PLAYER_POS_FR, PLAYER_POS_AMC, PLAYER_POS_DML, PLAYER_POS_DMR }},
            {PLAYER_POS_AMR, new List<int>() { PLAYER_POS_FR, PLAYER_POS_AML, PLAYER_POS_FL, PLAYER_POS_AMC, PLAYER_POS_DMR, PLAYER_POS_DML }},
            {PLAYER_POS_AMC, new List<int>() { PLAYER_POS_AML, PLAYER_POS_AMR, PLAYER_POS_MC, PLAYER_POS_FC }},
            {PLAYER_POS_FL, new List<int>() { PLAYER_POS_AML, PLAYER_POS_FR, PLAYER_POS_AMR, PLAYER_POS_FC }},
            {PLAYER_POS_FR, new List<int>() { PLAYER_POS_AMR, PLAYER_POS_FL, PLAYER_POS_AML, PLAYER_POS_FC }},
            {PLAYER_POS_FC, new List<int>() { PLAYER_POS_FL, PLAYER_POS_FR, PLAYER_POS_AMC }},
        };
        
        /// <summary>
        /// Maps each position to one mask of accepted positions, and each mask includes the
        /// position itself. A test such as (alternative_positions_strict[p] &amp; q) != 0 is
        /// therefore true when q is in the set for p. GK and DC accept only themselves. Worked
        /// example: DL gives 2 | 16 | 8 | 64 = 90, and DML (16) &amp; 90 = 16, which is nonzero.
        /// </summary>
        public static Dictionary<int, int> alternative_positions_strict = new Dictionary<int, int>()
        {
            {PLAYER_POS_GK, PLAYER_POS_GK},
            {PLAYER_POS_DL, PLAYER_POS_DL | PLAYER_POS_DML | PLAYER_POS_DR | PLAYER_POS_DMR },
            {PLAYER_POS_DR, PLAYER_POS_DR | PLAYER_POS_DMR | PLAYER_POS_DL | PLAYER_POS_DML },
            {PLAYER_POS_DC, PLAYER_POS_DC},
            {PLAYER_POS_DML, PLAYER_POS_DML | PLAYER_POS_DL | PLAYER_POS_AML | PLAYER_POS_DMR | PLAYER_POS_DR | PLAYER_POS_AMR},
            {PLAYER_POS_DMR, PLAYER_POS_DMR | PLAYER_POS_DR | PLAYER_POS_AMR | PLAYER_POS_DML | PLAYER_POS_DL | PLAYER_POS_AML},
            {PLAYER_POS_DMC, PLAYER_POS_DMC | PLAYER_POS_MC},
            {PLAYER_POS_ML, PLAYER_POS_ML | PLAYER_POS_DML | PLAYER_POS_AML | PLAYER_POS_MR | PLAYER_POS_DMR | PLAYER_POS_AMR | PLAYER_POS_MC},
            {PLAYER_POS_MR, PLAYER_POS_MR | PLAYER_POS_DMR | PLAYER_POS_AMR | PLAYER_POS_ML | PLAYER_POS_DML | PLAYER_POS_AML | PLAYER_POS_MC},
            {PLAYER_POS_MC, PLAYER_POS_MC | PLAYER_POS_DMC | PLAYER_POS_AMC},
            {PLAYER_POS_AML, PLAYER_POS_AML | PLAYER_POS_FL | PLAYER_POS_DML | PLAYER_POS_AMR | PLAYER_POS_FR | PLAYER_POS_DMR | PLAYER_POS_AMC},
            {PLAYER_POS_AMR, PLAYER_POS_AMR | PLAYER_POS_FR | PLAYER_POS_DMR | PLAYER_POS_AML | PLAYER_POS_FL | PLAYER_POS_DML | PLAYER_POS_AMC},
            {PLAYER_POS_AMC, PLAYER_POS_AMC | PLAYER_POS_MC | PLAYER_POS_AML | PLAYER_POS_AMR},
            {PLAYER_POS_FL, PLAYER_POS_FL | PLAYER_POS_AML | PLAYER_POS_FR | PLAYER_POS_AMR | PLAYER_POS_AMC | PLAYER_POS_FC},
            {PLAYER_POS_FR, PLAYER_POS_FR | PLAYER_POS_AMR | PLAYER_POS_FL | PLAYER_POS_AML | PLAYER_POS_AMC | PLAYER_POS_FC},
            {PLAYER_POS_FC, PLAYER_POS_FC | PLAYER_POS_FL | PLAYER_POS_FR | PLAYER_POS_AMC},
        };

        /// <summary>
        /// A 9 by 7 table of position masks in which row 0 is all GK, column 0 holds right-side
        /// bits and column 6 holds left-side bits. GetFormationPositionGrid returns this grid for
        /// formations whose defender count is 3.
        /// </summary>
        public static FormationPositionGrid g_formation_grid_position_3_at_the_back = new FormationPositionGrid(new int[,]
        {
            {
                PLAYER_POS_GK,
                PLAYER_POS_GK,
                PLAYER_POS_GK,
                PLAYER_POS_GK,
                PLAYER_POS_GK,
                PLAYER_POS_GK,
                PLAYER_POS_GK
            },
            {
                PLAYER_POS_DR | PLAYER_POS_DMR,
                PLAYER_POS_DC,
                PLAYER_POS_DC,
                PLAYER_POS_DC,
                PLAYER_POS_DC,
                PLAYER_POS_DC,
                PLAYER_POS_DL | PLAYER_POS_DML
            },
            {
                PLAYER_POS_DR | PLAYER_POS_DMR,
                PLAYER_POS_DC,
                PLAYER_POS_DC,
                PLAYER_POS_DC,
                PLAYER_POS_DC,
                PLAYER_POS_DC,
                PLAYER_POS_DL | PLAYER_POS_DML
            },
            {
                PLAYER_POS_DMR,
                PLAYER_POS_DMC,
                PLAYER_POS_DMC,
                PLAYER_POS_DMC,
                PLAYER_POS_DMC,
                PLAYER_POS_DMC,
                PLAYER_POS_DML
            },
            {
                PLAYER_POS_DMR,
                PLAYER_POS_DMC | PLAYER_POS_MC,
                PLAYER_POS_DMC | PLAYER_POS_MC,
                PLAYER_POS_DMC | PLAYER_POS_MC,
                PLAYER_POS_DMC | PLAYER_POS_MC,
                PLAYER_POS_DMC | PLAYER_POS_MC,
                PLAYER_POS_DML
            },
            {
                PLAYER_POS_MR | PLAYER_POS_DMR,
                PLAYER_POS_DMC | PLAYER_POS_MC,
                PLAYER_POS_DMC | PLAYER_POS_MC,
                PLAYER_POS_DMC | PLAYER_POS_MC,
                PLAYER_POS_DMC | PLAYER_POS_MC,
                PLAYER_POS_DMC | PLAYER_POS_MC,
                PLAYER_POS_ML | PLAYER_POS_DML
            },
            {
                PLAYER_POS_AMR,
                PLAYER_POS_AMR | PLAYER_POS_AMC,
                PLAYER_POS_AMC,
                PLAYER_POS_AMC,
                PLAYER_POS_AMC,
                PLAYER_POS_AML | PLAYER_POS_AMC,
                PLAYER_POS_AML
            },
            {
                PLAYER_POS_FR | PLAYER_POS_AMR,
                PLAYER_POS_FR | PLAYER_POS_AMR | PLAYER_POS_AMC,
                PLAYER_POS_AMC | PLAYER_POS_FC,
                PLAYER_POS_AMC | PLAYER_POS_FC,
                PLAYER_POS_AMC | PLAYER_POS_FC,
                PLAYER_POS_FL | PLAYER_POS_AML | PLAYER_POS_AMC,
                PLAYER_POS_FL | PLAYER_POS_AML
            },
            {
                PLAYER_POS_FR,
                PLAYER_POS_FR | PLAYER_POS_FC,
                PLAYER_POS_FC,
                PLAYER_POS_FC,
                PLAYER_POS_FC,
                PLAYER_POS_FL | PLAYER_POS_FC,
                PLAYER_POS_FL
            }
        });

        /// <summary>
        /// Same shape as the three-at-the-back grid. In the source table only the outer cells of
        /// row 5 differ: AMR is added on column 0 and AML on column 6. GetFormationPositionGrid
        /// returns this grid for every other formation id.
        /// </summary>
        public static FormationPositionGrid g_formation_grid_position_4_at_the_back = new FormationPositionGrid(new int[,]
        {
            {
                PLAYER_POS_GK,
                PLAYER_POS_GK,
                PLAYER_POS_GK,
                PLAYER_POS_GK,
                PLAYER_POS_GK,
                PLAYER_POS_GK,
                PLAYER_POS_GK
            },
            {
                PLAYER_POS_DR | PLAYER_POS_DMR,
                PLAYER_POS_DC,
                PLAYER_POS_DC,
                PLAYER_POS_DC,
                PLAYER_POS_DC,
                PLAYER_POS_DC,
                PLAYER_POS_DL | PLAYER_POS_DML
            },
            {
                PLAYER_POS_DR | PLAYER_POS_DMR,
                PLAYER_POS_DC,
                PLAYER_POS_DC,
                PLAYER_POS_DC,
                PLAYER_POS_DC,
                PLAYER_POS_DC,
                PLAYER_POS_DL | PLAYER_POS_DML
            },
            {
                PLAYER_POS_DMR,
                PLAYER_POS_DMC,
                PLAYER_POS_DMC,
                PLAYER_POS_DMC,
                PLAYER_POS_DMC,
                PLAYER_POS_DMC,
                PLAYER_POS_DML
            },
            {
                PLAYER_POS_DMR,
                PLAYER_POS_DMC | PLAYER_POS_MC,
                PLAYER_POS_DMC | PLAYER_POS_MC,
                PLAYER_POS_DMC | PLAYER_POS_MC,
                PLAYER_POS_DMC | PLAYER_POS_MC,
                PLAYER_POS_DMC | PLAYER_POS_MC,
                PLAYER_POS_DML
            },
            {
                PLAYER_POS_MR | PLAYER_POS_DMR | PLAYER_POS_AMR,
                PLAYER_POS_DMC | PLAYER_POS_MC,
                PLAYER_POS_DMC | PLAYER_POS_MC,
                PLAYER_POS_DMC | PLAYER_POS_MC,
                PLAYER_POS_DMC | PLAYER_POS_MC,
                PLAYER_POS_DMC | PLAYER_POS_MC,
                PLAYER_POS_ML | PLAYER_POS_DML | PLAYER_POS_AML
            },
            {
                PLAYER_POS_AMR,
                PLAYER_POS_AMR | PLAYER_POS_AMC,
                PLAYER_POS_AMC,
                PLAYER_POS_AMC,
                PLAYER_POS_AMC,
                PLAYER_POS_AML | PLAYER_POS_AMC,
                PLAYER_POS_AML
            },
            {
                PLAYER_POS_FR | PLAYER_POS_AMR,
                PLAYER_POS_FR | PLAYER_POS_AMR | PLAYER_POS_AMC,
                PLAYER_POS_AMC | PLAYER_POS_FC,
                PLAYER_POS_AMC | PLAYER_POS_FC,
                PLAYER_POS_AMC | PLAYER_POS_FC,
                PLAYER_POS_FL | PLAYER_POS_AML | PLAYER_POS_AMC,
                PLAYER_POS_FL | PLAYER_POS_AML
            },
            {
                PLAYER_POS_FR,
                PLAYER_POS_FR | PLAYER_POS_FC,
                PLAYER_POS_FC,
                PLAYER_POS_FC,
                PLAYER_POS_FC,
                PLAYER_POS_FL | PLAYER_POS_FC,
                PLAYER_POS_FL
            }
        });

        /// <summary>
        /// Maps a formation id to a count that GetFormationPositionGrid compares with 3. Keys cover
        /// every id from 0 to 27 exactly once: 13 map to 3 and 15 map to 4. For each non-empty
        /// entry of g_formations, the value equals how many of its positions have 1 or 2 as the
        /// second argument. For example, id 0 has (0,2), (6,2), (2,2), (4,2), and id 17 has (1,2),
        /// (5,2), (3,1).
        /// </summary>
        public static Dictionary<byte, byte> formation_num_defenders = new Dictionary<byte, byte>()
        {
            {3, 3},
            {4, 3},
            {5, 3},
            {6, 3},
            {7, 3},
            {8, 3},
            {16, 3},
            {17, 3},
            {18, 3},
            {21, 3},
            {23, 3},
            {25, 3},
            {27, 3},

            {0, 4},
            {1, 4},
            {2, 4},
            {9, 4},
            {10, 4},
            {11, 4},
            {12, 4},
            {13, 4},
            {14, 4},
            {15, 4},
            {19, 4},
            {20, 4},
            {22, 4},
            {24, 4},
            {26, 4}
        };

        /// <summary>
        /// Returns the three-at-the-back grid only when the id is listed with the value 3. Any
        /// other listed value, and any unlisted id such as 28 or 255, gives the four-at-the-back
        /// grid. Both results are shared static instances, so changes made through them are seen by
        /// every caller.
        /// </summary>
        public static FormationPositionGrid GetFormationPositionGrid(byte formationId)
        {
            // Checking ContainsKey first keeps the dictionary indexer from throwing
            // KeyNotFoundException for unlisted ids.
            if (formation_num_defenders.ContainsKey (formationId)) {
                return formation_num_defenders [formationId] == 3 ? g_formation_grid_position_3_at_the_back : g_formation_grid_position_4_at_the_back;
            }

            return g_formation_grid_position_4_at_the_back;	 
        }

        /// <summary>
        /// Indexed [position, row, column], 16 by 9 by 7 bytes, with the first index following
        /// posarray. MakeGridPos sorts each value into 0, 1 to 14, or 15 and above, and does
        /// nothing with the last group. In slice 1 (DL), row 1 reads {2, 4, 4, 4, 4, 2, 0}, so
        /// column 6 is a 0 cell and columns 0 to 5 are 1 to 14 cells. As in the position grids,
        /// left positions sit toward column 6.
        /// </summary>
        public static byte[,,] Grid_outtapos_multi = new byte[,,]
        {
            {
                {0, 0, 0, 0, 0, 0, 0},
                {40, 40, 40, 40, 40, 40, 40},
                {40, 40, 40, 40, 40, 40, 40},
                {40, 40, 40, 40, 40, 40, 40},
                {40, 40, 40, 40, 40, 40, 40},
                {40, 40, 40, 40, 40, 40, 40},
                {40, 40, 40, 40, 40, 40, 40},
                {40, 40, 40, 40, 40, 40, 40},
                {40, 40, 40, 40, 40, 40, 40}
            },
            {
                {40, 40, 40, 40, 40, 40, 40},
                {2, 4, 4, 4, 4, 2, 0},
                {2, 4, 4, 4, 4, 2, 0},
                {2, 4, 4, 4, 4, 2, 0},
                {5, 5, 5, 5, 5, 2, 0},
                {15, 15, 15, 15, 15, 15, 15},
                {25, 25, 25, 25, 25, 25, 25},
                {35, 35, 35, 35, 35, 35, 35},
                {35, 35, 35, 35, 35, 35, 35}
            },
            {
                {40, 40, 40, 40, 40, 40, 40},
                {3, 0, 0, 0, 0, 0, 3},
                {3, 0, 0, 0, 0, 0, 3},
                {3, 0, 0, 0, 0, 0, 3},
                {5, 5, 5, 5, 5, 5, 5},
                {15, 15, 15, 15, 15, 15, 15},
                {25, 25, 25, 25, 25, 25, 25},
                {35, 35, 35, 35, 35, 35, 35},
                {35, 35, 35, 35, 35, 35, 35}
            },
            {
                {40, 40, 40, 40, 40, 40, 40},
                {0, 2, 4, 4, 4, 4, 2},
                {0, 2, 4, 4, 4, 4, 2},
                {0, 2, 4, 4, 4, 4, 2},
                {0, 2, 5, 5, 5, 5, 5},
                {15, 15, 15, 15, 15, 15, 15},
                {25, 25, 25, 25, 25, 25, 25},
                {35, 35, 35, 35, 35, 35, 35},
                {35, 35, 35, 35, 35, 35, 35}
            },
            {
                {40, 40, 40, 40, 40, 40, 40},
                {15, 15, 15, 15, 15, 15, 15},
                {5, 5, 5, 5, 5, 5, 5},
                {1, 3, 3, 3, 3, 2, 0},
                {1, 3, 3, 3, 3, 2, 0},
                {1, 3, 3, 3, 3, 2, 0},
                {15, 5, 5, 5, 5, 5, 15},
                {25, 15, 15, 15, 15, 15, 25},
                {25, 25, 25, 25, 25, 25, 25}
            },
            {
                {40, 40, 40, 40, 40, 40, 40},
                {15, 15, 15, 15, 15, 15, 15},
                {5, 5, 5, 5, 5, 5, 5},
                {3, 0, 0, 0, 0, 0, 3},
                {3, 0, 0, 0, 0, 0, 3},
                {3, 3, 3, 3, 3, 3, 3},
                {15, 5, 5, 5, 5, 5, 15},
                {25, 15, 15, 15, 15, 15, 25},
                {25, 25, 25, 25, 25, 25, 25}
            },
            {
                {40, 40, 40, 40, 40, 40, 40},
                {15, 15, 15, 15, 15, 15, 15},
                {5, 5, 5, 5, 5, 5, 5},
                {0, 2, 3, 3, 3, 3, 1},
                {0, 2, 3, 3, 3, 3, 1},
                {0, 2, 3, 3, 3, 3, 1},
                {15, 5, 5, 5, 5, 5, 15},
                {25, 15, 15, 15, 15, 15, 25},
                {25, 25, 25, 25, 25, 25, 25}
            },
            {
                {40, 40, 40, 40, 40, 40, 40},
                {15, 15, 15, 15, 15, 15, 15},
                {15, 15, 15, 15, 15, 15, 15},
                {5, 5, 5, 5, 5, 5, 5},
                {3, 3, 3, 3, 3, 2, 2},
                {1, 3, 3, 3, 3, 2, 0},
                {1, 3, 3, 3, 3, 2, 0},
                {15, 5, 5, 5, 5, 5, 5},
                {15, 15, 15, 15, 15, 15, 15}
            },
            {
                {40, 40, 40, 40, 40, 40, 40},
                {15, 15, 15, 15, 15, 15, 15},
                {15, 15, 15, 15, 15, 15, 15},
                {5, 5, 5, 5, 5, 5, 5},
                {3, 1, 1, 1, 1, 1, 3},
                {3, 0, 0, 0, 0, 0, 3},
                {3, 3, 3, 3, 3, 3, 3},
                {15, 5, 5, 5, 5, 5, 15},
                {15, 15, 15, 15, 15, 15, 15}
            },
            {
                {40, 40, 40, 40, 40, 40, 40},
                {15, 15, 15, 15, 15, 15, 15},
                {15, 15, 15, 15, 15, 15, 15},
                {5, 5, 5, 5, 5, 5, 5},
                {2, 2, 3, 3, 3, 3, 3},
                {0, 2, 3, 3, 3, 3, 1},
                {0, 2, 3, 3, 3, 3, 1},
                {5, 5, 5, 5, 5, 5, 15},
                {15, 15, 15, 15, 15, 15, 15}
            },
            {
                {40, 40, 40, 40, 40, 40, 40},
                {35, 35, 35, 35, 35, 35, 35},
                {35, 35, 35, 35, 35, 35, 35},
                {25, 25, 35, 25, 25, 25, 25},
                {5, 15, 15, 15, 15, 15, 5},
                {4, 4, 5, 5, 5, 2, 1},
                {1, 3, 3, 3, 3, 1, 0},
                {1, 2, 3, 3, 3, 0, 0},
                {1, 3, 5, 5, 5, 2, 0}
            },
            {
                {40, 40, 40, 40, 40, 40, 40},
                {25, 25, 25, 25, 25, 25, 25},
                {25, 25, 25, 25, 25, 25, 25},
                {15, 15, 15, 15, 15, 15, 15},
                {5, 5, 5, 5, 5, 5, 5},
                {3, 2, 2, 2, 2, 2, 3},
                {3, 0, 0, 0, 0, 0, 3},
                {5, 1, 0, 0, 0, 1, 5},
                {15, 15, 15, 15, 15, 15, 15}
            },
            {
                {40, 40, 40, 40, 40, 40, 40},
                {35, 35, 35, 35, 35, 35, 35},
                {35, 35, 35, 35, 35, 35, 35},
                {25, 25, 35, 25, 25, 25, 25},
                {5, 15, 15, 15, 15, 15, 5},
                {1, 2, 5, 5, 5, 4, 4},
                {0, 1, 3, 3, 3, 3, 1},
                {0, 0, 3, 3, 3, 2, 1},
                {0, 2, 5, 5, 5, 3, 1}
            },
            {
                {40, 40, 40, 40, 40, 40, 40},
                {35, 35, 35, 35, 35, 35, 35},
                {35, 35, 35, 35, 35, 35, 35},
                {35, 35, 35, 35, 35, 35, 35},
                {25, 25, 25, 25, 25, 25, 25},
                {15, 15, 15, 15, 15, 15, 15},
                {5, 5, 5, 5, 5, 5, 5},
                {1, 2, 3, 3, 2, 0, 0},
                {1, 2, 3, 3, 2, 0, 0}
            },
            {
                {40, 40, 40, 40, 40, 40, 40},
                {35, 35, 35, 35, 35, 35, 35},
                {35, 35, 35, 35, 35, 35, 35},
                {35, 35, 35, 35, 35, 35, 35},
                {25, 25, 25, 25, 25, 25, 25},
                {15, 15, 15, 15, 15, 15, 15},
                {5, 5, 5, 5, 5, 5, 5},
                {3, 1, 0, 0, 0, 1, 3},
                {3, 1, 0, 0, 0, 1, 3}
            },
            {
                {40, 40, 40, 40, 40, 40, 40},
                {35, 35, 35, 35, 35, 35, 35},
                {35, 35, 35, 35, 35, 35, 35},
                {35, 35, 35, 35, 35, 35, 35},
                {25, 25, 25, 25, 25, 25, 25},
                {15, 15, 15, 15, 15, 15, 15},
                {5, 5, 5, 5, 5, 5, 5},
                {0, 0, 2, 3, 3, 2, 1},
                {0, 0, 2, 3, 3, 2, 1}
            }
        };

        /// <summary>
        /// The ids whose g_formations entry is empty: 5, 7, 18, 21 and 25. GetFormation still
        /// returns them, with a zero-length positions array, and GetName still names them.
        /// </summary>
        public static List<byte> invalidFormationIds = new List<byte>() { 5, 7, 18, 21, 25 };

        /// <summary>
        /// One array per formation id from 0 to 27. Every non-empty entry holds 11 FormationPosData
        /// values and starts with (3, 0). Across all entries the first argument stays within 0 to 6
        /// and the second within 0 to 8, the column and row counts of the grid. Entries 5, 7, 18,
        /// 21 and 25 are empty and must stay in place so that later ids keep their index.
        /// </summary>
        public static FormationPosData[][] g_formations = new FormationPosData[][]
        {
            new FormationPosData[]
            {
                new FormationPosData(3, 0),
                new FormationPosData(0, 2),
                new FormationPosData(6, 2),
                new FormationPosData(2, 2),
                new FormationPosData(4, 2),
                new FormationPosData(2, 5),
                new FormationPosData(0, 5),
                new FormationPosData(4, 5),
                new FormationPosData(2, 8),
                new FormationPosData(4, 8),
                new FormationPosData(6, 5)
            },
            new FormationPosData[]
            {
                new FormationPosData(3, 0),
                new FormationPosData(0, 2),
                new FormationPosData(6, 2),
                new FormationPosData(2, 2),
                new FormationPosData(4, 2),
                new FormationPosData(3, 5),
                new FormationPosData(1, 5),
                new FormationPosData(5, 5),
                new FormationPosData(3, 8),
                new FormationPosData(1, 7),
                new FormationPosData(5, 7)
            },
            new FormationPosData[]
            {
                new FormationPosData(3, 0),
                new FormationPosData(0, 2),
                new FormationPosData(6, 2),
                new FormationPosData(2, 2),
                new FormationPosData(4, 2),
                new FormationPosData(2, 5),
                new FormationPosData(0, 5),
                new FormationPosData(4, 5),
                new FormationPosData(3, 8),
                new FormationPosData(3, 6),
                new FormationPosData(6, 5)
            },
            new FormationPosData[]
            {
                new FormationPosData(3, 0),
                new FormationPosData(1, 2),
                new FormationPosData(5, 2),
                new FormationPosData(3, 2),
                new FormationPosData(2, 5),
                new FormationPosData(4, 5),
                new FormationPosData(0, 5),
                new FormationPosData(6, 5),
                new FormationPosData(3, 8),
                new FormationPosData(1, 8),
                new FormationPosData(5, 8)
            },
            new FormationPosData[]
            {
                new FormationPosData(3, 0),
                new FormationPosData(1, 2),
                new FormationPosData(5, 2),
                new FormationPosData(3, 2),
                new FormationPosData(3, 4),
                new FormationPosData(4, 5),
                new FormationPosData(0, 5),
                new FormationPosData(2, 5),
                new FormationPosData(4, 8),
                new FormationPosData(2, 8),
                new FormationPosData(6, 5)
            },
            new FormationPosData[]
            {
            },
            new FormationPosData[]
            {
                new FormationPosData(3, 0),
                new FormationPosData(1, 2),
                new FormationPosData(5, 2),
                new FormationPosData(3, 2),
                new FormationPosData(0, 3),
                new FormationPosData(6, 3),
                new FormationPosData(1, 5),
                new FormationPosData(3, 4),
                new FormationPosData(3, 8),
                new FormationPosData(3, 6),
                new FormationPosData(5, 5)
            },
            new FormationPosData[]
            {
            },
            new FormationPosData[]
            {
                new FormationPosData(3, 0),
                new FormationPosData(1, 2),
                new FormationPosData(5, 2),
                new FormationPosData(3, 2),
                new FormationPosData(0, 4),
                new FormationPosData(6, 4),
                new FormationPosData(2, 5),
                new FormationPosData(4, 5),
                new FormationPosData(3, 8),
                new FormationPosData(1, 8),
                new FormationPosData(5, 8)
            },
            new FormationPosData[]
            {
                new FormationPosData(3, 0),
                new FormationPosData(0, 2),
                new FormationPosData(6, 2),
                new FormationPosData(2, 2),
                new FormationPosData(4, 2),
                new FormationPosData(3, 4),
                new FormationPosData(0, 5),
                new FormationPosData(3, 6),
                new FormationPosData(2, 8),
                new FormationPosData(4, 8),
                new FormationPosData(6, 5)
            },
            new FormationPosData[]
            {
                new FormationPosData(3, 0),
                new FormationPosData(0, 2),
                new FormationPosData(6, 2),
                new FormationPosData(2, 2),
                new FormationPosData(4, 2),
                new FormationPosData(3, 4),
                new FormationPosData(2, 5),
                new FormationPosData(4, 5),
                new FormationPosData(3, 8),
                new FormationPosData(0, 7),
                new FormationPosData(6, 7)
            },
            new FormationPosData[]
            {
                new FormationPosData(3, 0),
                new FormationPosData(0, 2),
                new FormationPosData(6, 2),
                new FormationPosData(2, 2),
                new FormationPosData(4, 2),
                new FormationPosData(2, 5),
                new FormationPosData(0, 5),
                new FormationPosData(4, 5),
                new FormationPosData(3, 8),
                new FormationPosData(3, 4),
                new FormationPosData(6, 5)
            },
            new FormationPosData[]
            {
                new FormationPosData(3, 0),
                new FormationPosData(0, 2),
                new FormationPosData(6, 2),
                new FormationPosData(2, 2),
                new FormationPosData(4, 2),
                new FormationPosData(2, 4),
                new FormationPosData(1, 6),
                new FormationPosData(4, 4),
                new FormationPosData(3, 8),
                new FormationPosData(3, 6),
                new FormationPosData(5, 6)
            },
            new FormationPosData[]
            {
                new FormationPosData(3, 0),
                new FormationPosData(0, 2),
                new FormationPosData(6, 2),
                new FormationPosData(2, 2),
                new FormationPosData(4, 2),
                new FormationPosData(3, 4),
                new FormationPosData(1, 5),
                new FormationPosData(5, 5),
                new FormationPosData(3, 8),
                new FormationPosData(2, 6),
                new FormationPosData(4, 6)
            },
            new FormationPosData[]
            {
                new FormationPosData(3, 0),
                new FormationPosData(0, 2),
                new FormationPosData(6, 2),
                new FormationPosData(2, 2),
                new FormationPosData(4, 2),
                new FormationPosData(2, 5),
                new FormationPosData(0, 5),
                new FormationPosData(4, 5),
                new FormationPosData(2, 8),
                new FormationPosData(4, 7),
                new FormationPosData(6, 5)
            },
            new FormationPosData[]
            {
                new FormationPosData(3, 0),
                new FormationPosData(0, 2),
                new FormationPosData(6, 2),
                new FormationPosData(2, 2),
                new FormationPosData(4, 2),
                new FormationPosData(3, 5),
                new FormationPosData(1, 5),
                new FormationPosData(3, 7),
                new FormationPosData(2, 8),
                new FormationPosData(4, 8),
                new FormationPosData(5, 5)
            },
            new FormationPosData[]
            {
                new FormationPosData(3, 0),
                new FormationPosData(1, 2),
                new FormationPosData(5, 2),
                new FormationPosData(3, 2),
                new FormationPosData(2, 5),
                new FormationPosData(4, 5),
                new FormationPosData(0, 5),
                new FormationPosData(6, 5),
                new FormationPosData(2, 8),
                new FormationPosData(3, 7),
                new FormationPosData(4, 8)
            },
            new FormationPosData[]
            {
                new FormationPosData(3, 0),
                new FormationPosData(1, 2),
                new FormationPosData(5, 2),
                new FormationPosData(3, 1),
                new FormationPosData(0, 4),
                new FormationPosData(6, 4),
                new FormationPosData(2, 5),
                new FormationPosData(3, 4),
                new FormationPosData(4, 8),
                new FormationPosData(2, 8),
                new FormationPosData(4, 5)
            },
            new FormationPosData[]
            {
            },
            new FormationPosData[]
            {
                new FormationPosData(3, 0),
                new FormationPosData(0, 2),
                new FormationPosData(6, 2),
                new FormationPosData(2, 2),
                new FormationPosData(4, 2),
                new FormationPosData(2, 5),
                new FormationPosData(0, 7),
                new FormationPosData(4, 5),
                new FormationPosData(2, 8),
                new FormationPosData(4, 8),
                new FormationPosData(6, 7)
            },
            new FormationPosData[]
            {
                new FormationPosData(3, 0),
                new FormationPosData(0, 2),
                new FormationPosData(6, 2),
                new FormationPosData(2, 2),
                new FormationPosData(4, 2),
                new FormationPosData(2, 4),
                new FormationPosData(1, 6),
                new FormationPosData(4, 4),
                new FormationPosData(2, 8),
                new FormationPosData(4, 8),
                new FormationPosData(5, 6)
            },
            new FormationPosData[]
            {
            },
            new FormationPosData[]
            {
                new FormationPosData(3, 0),
                new FormationPosData(0, 2),
                new FormationPosData(6, 2),
                new FormationPosData(2, 2),
                new FormationPosData(4, 2),
                new FormationPosData(1, 6),
                new FormationPosData(3, 6),
                new FormationPosData(3, 4),
                new FormationPosData(2, 8),
                new FormationPosData(4, 8),
                new FormationPosData(5, 6)
            },
            new FormationPosData[]
            {
                new FormationPosData(3, 0),
                new FormationPosData(1, 2),
                new FormationPosData(5, 2),
                new FormationPosData(3, 2),
                new FormationPosData(2, 4),
                new FormationPosData(4, 4),
                new FormationPosData(0, 5),
                new FormationPosData(6, 5),
                new FormationPosData(3, 8),
                new FormationPosData(2, 7),
                new FormationPosData(4, 7)
            },
            new FormationPosData[]
            {
                new FormationPosData(3, 0),
                new FormationPosData(0, 2),
                new FormationPosData(6, 2),
                new FormationPosData(2, 2),
                new FormationPosData(4, 2),
                new FormationPosData(2, 4),
                new FormationPosData(0, 6),
                new FormationPosData(4, 4),
                new FormationPosData(3, 8),
                new FormationPosData(3, 6),
                new FormationPosData(6, 6)
            },
            new FormationPosData[]
            {
            },
            new FormationPosData[]
            {
                new FormationPosData(3, 0),
                new FormationPosData(0, 2),
                new FormationPosData(6, 2),
                new FormationPosData(2, 2),
                new FormationPosData(4, 2),
                new FormationPosData(3, 4),
                new FormationPosData(1, 5),
                new FormationPosData(3, 6),
                new FormationPosData(2, 8),
                new FormationPosData(4, 8),
                new FormationPosData(5, 5)
            },
            new FormationPosData[]
            {
                new FormationPosData(3, 0),
                new FormationPosData(1, 2),
                new FormationPosData(5, 2),
                new FormationPosData(3, 2),
                new FormationPosData(3, 4),
                new FormationPosData(1, 5),
                new FormationPosData(1, 8),
                new FormationPosData(5, 5),
                new FormationPosData(3, 8),
                new FormationPosData(3, 6),
                new FormationPosData(5, 8)
            }
        };

        /// <summary>
        /// Result of GetFormation: the fixed grid size plus the positions of one formation.
        /// </summary>
        public class FormationDataFor2DPitch
        {
            public int numrows;
            public int numcols;
            /// <summary>
            /// Refers to the array held in g_formations, not a copy, so writing into it changes the
            /// shared table for every later caller.
            /// </summary>
            public FormationPosData[] positions;
        }

        /// <summary>
        /// Builds the black and orange mask grids by visiting every position, row and column of
        /// Grid_outtapos_multi, 16 × 9 × 7 = 1008 cells. It only ORs bits in, so running it again
        /// leaves the grids unchanged. It never clears them, so a bit set by any earlier run or
        /// other code remains.
        /// </summary>
        public static void MakeGridPos()
        {
            for (int n = 0; n < posarray.Length; n++)
            {
                for (int r = 0; r < GRID_NUM_ROWS; r++)
                {
                    for (int c = 0; c < GRID_NUM_COLS; c++)
                    {
                        // Worked example for cell [1, 6]. The DL slice holds 0 there, so black
                        // gets 2. The DC slice holds 3 and the DR slice holds 2, so orange gets 4
                        // | 8 = 12. The remaining slices hold 15 or more there (40 for GK) and add
                        // nothing.
                        if (Grid_outtapos_multi[n, r, c] == 0)
                        {
                            g_black_gridpos[r, c] |= posarray[n];
                        }
                        else if (Grid_outtapos_multi[n, r, c] < 15)
                        {
                            // Values of 15 and above fall through both branches and leave the cell
                            // unchanged for this position.
                            g_orange_gridpos[r, c] |= posarray[n];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the positions of one formation together with the fixed 9 by 7 grid size, in a new
        /// object on each call. formationid must be 0 to 27, or the array index throws. Ids in
        /// invalidFormationIds give an empty positions array rather than null.
        /// </summary>
        public static FormationDataFor2DPitch GetFormation(int formationid)
        {
            FormationDataFor2DPitch result = new FormationDataFor2DPitch();
            // numrows and numcols always come from the constants, not from the positions, so they
            // are the same for every formation.
            result.numrows = GRID_NUM_ROWS;
            result.numcols = GRID_NUM_COLS;
            result.positions = g_formations[formationid];
            return result;
        }
    }
}
