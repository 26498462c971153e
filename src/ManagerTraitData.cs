/*
 * Defines the manager traits as integer IDs 0 to 24, keeps every ID in AllManagerTraits, and maps
 * each ID to a display name and a description. getName and getDescription look an ID up in the
 * matching private dictionary and fall back to "UNKNOWN" when the ID has no entry. The trait
 * picker in ManagerTraits draws random positions from AllManagerTraits and stores them as trait
 * IDs. That works because each ID equals its index in the list.
 */
using System;
using System.Collections.Generic;

namespace cyberio
{
    public static class ManagerTraitData
    {
        /// <summary>
        /// IDs run contiguously from 0, so an ID doubles as the trait's position in
        /// AllManagerTraits. A new trait needs the next number and entries at the end of the list
        /// and in both dictionaries.
        /// </summary>
        public const int SALESMAN = 0;
        public const int NEGOTIATOR = 1;
        public const int GENGEN_PRESS = 2;
        public const int LEADER_OF_MEN = 3;
        public const int BLAME_GAME = 4;
        public const int LOST_IN_TRANSLATION = 5;
        public const int BACKING_OF_FANS = 6;
        public const int SHOULDER_LEAN_ON = 7;
        public const int PACKED_RAFTERS = 8;
        public const int ANGEL_WINGS = 9;
        public const int SAVING_GRACE = 10;
        public const int CONVINCING = 11;
        public const int PERFECT_COACH = 12;
        public const int INTUITION = 13;
        public const int FLEXIBILITY = 14;
        public const int GREAT_ORATOR = 15;
        public const int UP_AND_COMING = 16;
        public const int TRACKSUIT_MANAGER = 17;
        public const int CAPTAIN_FANTASTIC = 18;
        public const int TEAM_SPIRIT = 19;
        public const int LOYALTY = 20;
        public const int HOME_GROWN = 21;
        public const int TELLY_ADDICT = 22;
		public const int SMALL_CLUB_MENTALITY = 23;
        public const int NETWORKING = 24;

        /// <summary>
        /// Ordered list of all 25 trait IDs. Its Count bounds the random picks in ManagerTraits, so
        /// a trait left out here can never be offered.
        /// </summary>
        public static List<int> AllManagerTraits = new List<int> {
            SALESMAN,
            NEGOTIATOR,
            GENGEN_PRESS,
            LEADER_OF_MEN,
            BLAME_GAME,
            LOST_IN_TRANSLATION,
            BACKING_OF_FANS,
            SHOULDER_LEAN_ON,
            PACKED_RAFTERS,
            ANGEL_WINGS,
            SAVING_GRACE,
            CONVINCING,
            PERFECT_COACH,
            INTUITION,
            FLEXIBILITY,
            GREAT_ORATOR,
            UP_AND_COMING,
            TRACKSUIT_MANAGER,
            CAPTAIN_FANTASTIC,
            TEAM_SPIRIT,
            LOYALTY,
            HOME_GROWN,
            TELLY_ADDICT,
			SMALL_CLUB_MENTALITY,
            NETWORKING
        };

        /// <summary>
        /// Display names keyed by trait ID. An ID with no entry here makes getName return "UNKNOWN"
        /// instead of throwing.
        /// </summary>
        private static Dictionary<int, string> ManagerTraitsNames = new Dictionary<int, string>()
        {
            { SALESMAN, "Salesman" },
            { NEGOTIATOR, "Negotiator" },
            { GENGEN_PRESS, "Gengen press"},
            { LEADER_OF_MEN, "Leader Of Men"},
            { BLAME_GAME, "Blame Game"},
            { LOST_IN_TRANSLATION, "Lost in Translation"},
            { BACKING_OF_FANS, "Backing of the fans"},
            { SHOULDER_LEAN_ON, "Shoulder to Lean On"},
            { PACKED_RAFTERS, "Packed Rafters" },
            { ANGEL_WINGS, "Angel Wings"},
            { SAVING_GRACE, "Saving Grace"},
            { CONVINCING, "Gift of Convincing"},
            { PERFECT_COACH, "Perfect Coach"},
            { INTUITION, "Intuition"},
            { FLEXIBILITY, "Flexibility"},
            { GREAT_ORATOR, "Great Orator"},
            { UP_AND_COMING, "Up and Coming"},
            { TRACKSUIT_MANAGER, "Tracksuit Manager"},
            { CAPTAIN_FANTASTIC, "Captain Fantastic"},
            { TEAM_SPIRIT, "Team Spirit"},
            { LOYALTY, "Loyalty"},
            { HOME_GROWN, "Home Grown"},
            { TELLY_ADDICT, "Telly addict"},
			{ SMALL_CLUB_MENTALITY, "Small Club mentality"},
            { NETWORKING, "Networking"}
        };

        /// <summary>
        /// Descriptions keyed by trait ID. Some texts contain (x) or &lt;x&gt; markers, and this
        /// class returns them as-is without putting any number in their place.
        /// </summary>
        private static Dictionary<int, string> ManagerTraitsDescs = new Dictionary<int, string>()
        {
            { SALESMAN, "(x)% extra chance a higher counter-offer is accepted." },
            { NEGOTIATOR, "Effect on contracts" },
            { GENGEN_PRESS, "Reduce stamina loss" },
            { LEADER_OF_MEN, "Boosts morale against opposition with team rating <x> amount higher than yours"},
            { BLAME_GAME, "Lower chance of your players getting booked / sent off"},
            { LOST_IN_TRANSLATION, "Higher chance of getting players from your club’s country"},
            { BACKING_OF_FANS, "Increase approval ratings per win. OR decrease per loss"},
            { SHOULDER_LEAN_ON, "Less morale hit for losses or own goals"},
            { PACKED_RAFTERS, "Adds 1,000 capacity to your stadium" },
            { ANGEL_WINGS, "Wingers receive a fitness boost "},
            { SAVING_GRACE, "Goalkeepers have a higher percentage chance of stopping difficult shots"},
            { CONVINCING, "Have a retiring player to stick with the team for one more year"},
            { PERFECT_COACH, "5% better increase in stats for player in the Training Facility"},
            { INTUITION, "(x)% chance the Next Fixture scout report will be completed for free."},
            { FLEXIBILITY, "Improved performance of players playing out of position."},
            { GREAT_ORATOR, "Press conferences have a chance of intimidating opposition(decrease morale) and increase approval ratings."},
            { UP_AND_COMING, "(x)% chance of attracting better young players to the club"},
            { TRACKSUIT_MANAGER, "Improve the coaching for training."},
            { CAPTAIN_FANTASTIC, "Increases chosen captains happiness / morale / work rate in matches."},
            { TEAM_SPIRIT, "Players at the club longer than a year (and happy) improve quicker / decline slower"},
            { LOYALTY, "Players have less chance of becoming unhappy and leaving."},
            { HOME_GROWN, "Players with the same nationality as the club improve slightly quicker."},
            { TELLY_ADDICT, "The chance for your game to be featured on telly meaning more revenue for your club."},
			{ SMALL_CLUB_MENTALITY, "Improved team chemistry / performance / morale with < 25 players in whole team"},
            { NETWORKING, "Allows the use of SCOUT PLAYER 8 times per season for free" }
        };

        /// <summary>
        /// Returns the display name for ID; for example, getName(15) gives "Great Orator". For an
        /// ID with no entry, such as 99, the dictionary indexer throws KeyNotFoundException, and
        /// the empty catch swallows it so the default survives.
        /// </summary>
        public static string getName(int ID)
        {
            // Default kept whenever the lookup below does not complete.
            string traitName = "UNKNOWN";
            try
            {
                traitName = ManagerTraitsNames[ID];
            }
            catch (Exception ) {}

            // Reached both after a successful lookup and after the swallowed exception, so callers
            // never see an exception from this method.
            return traitName;
        }

        /// <summary>
        /// Same lookup pattern as getName, run against the description table. getDescription(24)
        /// returns the NETWORKING text, and any ID without an entry returns "UNKNOWN".
        /// </summary>
        public static string getDescription(int ID)
        {
            string traitDesc = "UNKNOWN";
            try
            {
				// A missing key throws here before the assignment, leaving traitDesc at its
				// default.
				traitDesc = ManagerTraitsDescs[ID];
			}
            catch (Exception ) {}

            return traitDesc;
        }
    }
}
