/*
 * Reads one bundled text resource at startup and fills the Game's shared lookup tables for
 * countries, continental competitions, domestic cups, leagues, clubs, venues, managers, players,
 * rivalries, squad memberships and league kick-off times. The resource is split on \x0001 into
 * numbered sections, each section on \x0002 into rows, and each row on \x0003 into fields; each
 * row then goes to a data constructor or is copied field by field. Sections are not read in index
 * order, and later passes need earlier ones: attributes, rivals and memberships attach only to
 * players and clubs already loaded, and cup stadiums only to cup slots already created.
 * PopulateManagerDataAfterLoad repeats the manager pass alone, AddTrophies builds trophy entries
 * for the current user's league, national cups and every continental competition from these
 * tables, and checkedManagerSackng decides at random whether to open the job offers modal.
 */
namespace cyberio {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;


    public partial class Game : MonoBehaviour {

        /*
        Game.PopulateStaticData populates a set of dictionaries from the external
        data in LeagueDataStatic et al.
        */
        void PopulateStaticData(string LoadedDataFilename = null) {
            string DataFilename = "DataFile-2019-04";

            // If the resource is missing or is not a text asset, DataFile is null and the ToString
            // call on the next line throws, so the whole load stops there.
            TextAsset DataFile = Resources.Load(DataFilename) as TextAsset; // Only currently used on start

            // Sections 0 to 15 are all indexed below, so the file must hold at least sixteen
            // \x0001-separated sections or an index exception is thrown.
            String[] objData = DataFile.ToString().Split('\x0001');
            LogConsole("Split data and got " + objData.Length + " sections");

            /*
            Parse country data.  Populates a dictionary with a row per country.
            */
            string[] arrCountries = objData[0].Split('\x0002');
            string[] arrCountryParts; // Much faster to reuse this variable than allocate it per iteration when using split with char
            for(int i = 0; i < arrCountries.Length; ++i) {
                arrCountryParts = arrCountries[i].Split('\x0003');
                // Countries are keyed by field 0, so a repeated id replaces the earlier row's
                // CountryData.
                g_CountryData[int.Parse(arrCountryParts[0])] = new CountryData(arrCountryParts);
                if (arrCountryParts[14] != String.Empty) {
                }
            }

            // Section 10 holds one row per continental competition: id, name, club count, group
            // count, logo file, then association and minimum-team pairs.
            string[] arrCont = objData[10].Split('\x0002');
            for(int i = 0; i < arrCont.Length; i++){
                arrCountryParts  = arrCont[i].Split('\x0003');
                int nComp = int.Parse(arrCountryParts[0]);
                if(g_continentalCompetitions.ContainsKey(nComp)){
                    // A repeated competition id gets a fresh ContinentalComp, dropping the
                    // continents and associations added for the earlier row.
                    g_continentalCompetitions[nComp] = new ContinentalComp();
                }else{
                    g_continentalCompetitions.Add(nComp, new ContinentalComp());
                }
                g_continentalCompetitions[nComp].competitionid = nComp;
                // PlayerPrefs.GetInt returns 0 when the key has never been set, so the name from
                // field 1 is used only once that preference is exactly 1; otherwise competition 3
                // is named "Continental 3".
                if (PlayerPrefs.GetInt("hasdatapackchanged") == 1) {
                    g_continentalCompetitions[nComp].name			= arrCountryParts[1];
                }
                else {
                    g_continentalCompetitions[nComp].name			= "Continental " + nComp.ToString();
                }

                g_continentalCompetitions[nComp].numclubs 			= int.Parse(arrCountryParts[2]);
                g_continentalCompetitions[nComp].numgroups 		    = int.Parse(arrCountryParts[3]);
                g_continentalCompetitions[nComp].LogoFilename		= arrCountryParts[4];
                // Start month is chosen by the raw id text: "2" gives 3, "3" gives 4, "4" gives 6;
                // every other id leaves startmonth unset here.
                if(arrCountryParts[0] == "2"){
                    g_continentalCompetitions[nComp].startmonth		= 3;
                }else if(arrCountryParts[0] == "3"){
                    g_continentalCompetitions[nComp].startmonth     = 4;
                }else if(arrCountryParts[0] == "4"){
                    g_continentalCompetitions[nComp].startmonth		= 6;
                }
                // Continent ids are fixed per competition id rather than read from the data; ids
                // outside 0 to 4 get no continents.
                switch(nComp){
                    case 0: {
                        g_continentalCompetitions[nComp].continents.Add(1);
                        break;
                    }
                    case 1: {
                        g_continentalCompetitions[nComp].continents.Add(1);
                        break;
                    }
                    case 2: {
                        g_continentalCompetitions[nComp].continents.Add(3);
                        g_continentalCompetitions[nComp].continents.Add(2);
                        break;
                    }
                    case 3: {
                        g_continentalCompetitions[nComp].continents.Add(4);
                        g_continentalCompetitions[nComp].continents.Add(6);
                        break;
                    }
                    case 4: {
                        g_continentalCompetitions[nComp].continents.Add(3);
                        g_continentalCompetitions[nComp].continents.Add(2);
                        break;
                    }
                }
                // From field 5 on, fields are read in pairs of association id and minimum team
                // count, so an odd trailing field makes the j+1 read throw; the loop ends when j
                // passes the last field.
                int j = 5;
                while (true){
                    if(arrCountryParts.Length > j){
                        if(arrCountryParts[j] != null){
                            int assoc = int.Parse(arrCountryParts[j]);
                            ContinentalCompAssocInfo associnfo = new ContinentalCompAssocInfo();
                            associnfo.associd = assoc;
                            if (nComp == 1) {
                                // For competition 1 the count is lowered by one and floored at
                                // zero: "3" gives 2, "1" gives 0 and "0" also gives 0.
                                associnfo.minteams = Math.Max(int.Parse(arrCountryParts[j+1]) - 1,0);
                            }
                            else {
                                associnfo.minteams	= int.Parse(arrCountryParts[j+1]);
                            }
                            g_continentalCompetitions[nComp].associations.Add(associnfo);
                        }else{
                            break;
                        }
                    }else{
                        break;
                    }
                    j += 2;
                }
                // One season log is appended per row, not per distinct id, so the log list has the
                // same length and order as the section 10 rows.
                g_continental_seasonlog.Add(new ContinentalSeasonLogDictionary());
            }

            // Section 11 lists entrants as competition id, club id and qualifier type; the
            // competition must already exist from section 10.
            arrCont = objData[11].Split('\x0002');
            for(int i = 0; i < arrCont.Length; i++){
                arrCountryParts = arrCont[i].Split('\x0003');
                int nComp = int.Parse(arrCountryParts[0]);
                if(g_continentalCompetitions[nComp] != null){
                    int qtype = int.Parse(arrCountryParts[2]);
                    // Type 0 goes to the in-cup qualifiers, 1 to the play-off auto-qualifiers, 2
                    // to the club list; any other type is silently ignored.
                    if(qtype == 0){
                        g_continentalCompetitions[nComp].qualifiers.InCup.Add(short.Parse(arrCountryParts[1]));
                    }else if(qtype == 1){
                        g_continentalCompetitions[nComp].playoffAutoQualifyClubs.Add(short.Parse(arrCountryParts[1]));
                    }else if(qtype == 2){
                        g_continentalCompetitions[nComp].clubs.Add(short.Parse(arrCountryParts[1]));
                    }
                }else{
                    LogConsole("ERROR - populateStaticData() - continental cup " + arrCountryParts[0] + " was undefined when trying to add a default entrant");
                }
            }

            // Section 12 pairs a competition id with a final stadium id, appended in row order.
            arrCont = objData[12].Split('\x0002');
            for(int i = 0; i < arrCont.Length; i++){
                arrCountryParts = arrCont[i].Split('\x0003');
                int nComp = int.Parse(arrCountryParts[0]);
                if(g_continentalCompetitions[nComp] != null){
                    g_continentalCompetitions[nComp].stadiums.Add(int.Parse(arrCountryParts[1]));
                }else{
                    LogConsole("ERROR - populateStaticData() - continental cup " + arrCountryParts[0] + " was undefined when trying to add a cup final stadium for it");
                }
            }

            // Section 13 rows name a country code with logo and shield file names, though only the
            // code in field 0 is used below.
            arrCont = objData[13].Split('\x0002');
            for(int i = 0; i < arrCont.Length; i++){
                arrCountryParts = arrCont[i].Split('\x0003');
                string nationality = arrCountryParts[0]; // "PER";
                string logofilename = arrCountryParts[1]; // "copalogo"; 
                string shieldfilename = arrCountryParts[2]; // "nationalshieldlogo";
                // Each country gets a four-slot array. Its first row creates slot 0 (main cup),
                // slot 2 (shield) and, on continent 1, slot 3. Each later row for the same code
                // rebuilds slot 1.
                if(!g_CupData.ContainsKey(nationality)) {
                    g_CupData.Add(nationality, new CupData[4]);
                    g_CupData[nationality][0] = new CupData();
                    // Only the "URU" code gives slot 0 a name, its nationality followed by the
                    // translated "cup"; every other country's slot 0 name stays empty.
                    if (nationality == "URU") {
                        g_CupData[nationality][0].Name = CountryData.GetNationality(CountryData.GetCountryIDFromCode(nationality)) + " " + Translation.GetText("cup");
                        g_CupData[nationality][0].LogoFilename = string.Empty;
                        g_CupData[nationality][0].stadiumID = new List<int>();
                    } else {
                        g_CupData[nationality][0].Name = string.Empty;
                        g_CupData[nationality][0].LogoFilename = string.Empty;
                        g_CupData[nationality][0].stadiumID = new List<int>();
                    }
                    g_CupData[nationality][2] = new CupData();
                    // The translated "nationality-shield" template has its Nationality placeholder
                    // replaced by the country's nationality text.
                    g_CupData[nationality][2].Name = Helpers.TemplateReplace(Translation.GetText("nationality-shield"), new Dictionary<string, string>{ { "Nationality", CountryData.GetNationality(CountryData.GetCountryIDFromCode(nationality)) } });
                    g_CupData[nationality][2].LogoFilename = "communityshieldlogo";
                    g_CupData[nationality][2].stadiumID = new List<int>();
                    // Countries off continent 1 keep slot 3 null, and AddTrophies and the stadium
                    // pass below both skip null slots.
                    if(CountryData.GetContinent(CountryData.GetCountryIDFromCode(nationality)) == 1) {
                        g_CupData[nationality][3] = new CupData();
                        g_CupData[nationality][3].Name = "Super Cup";
                        g_CupData[nationality][3].LogoFilename = "supercuplogo";
                        g_CupData[nationality][3].stadiumID = new List<int>();
                    }
                } else {
                    // A third or later row for a country replaces slot 1 again, so at most one
                    // second cup exists and earlier stadium lists on it are lost.
                    g_CupData[nationality][1] = new CupData();
                    g_CupData[nationality][1].Name = string.Empty;
                    g_CupData[nationality][1].LogoFilename = string.Empty;
                    g_CupData[nationality][1].stadiumID = new List<int>();
                }
            }

            /*
            Parse league data.  Populates a dictionary with a key per league, the integer enum for it.
            Each league takes five rows: the league itself, the club attributes and the venue attributes.
            */
            string[] arrLDStaticArray = objData[1].Split('\x0002');
            short[] arrAttribArrayClub = new short[0];
            short[] arrAttribArrayVenue = new short[0];
            string[] arrLeagueDataStaticParts;
            // Each league takes five consecutive rows, but only rows i, i+1 and i+2 are read
            // (league fields, club attribute shorts, venue attribute shorts); rows i+3 and i+4 are
            // skipped.
            for (int i = 0; i < arrLDStaticArray.Length; i += 5) {
                arrLeagueDataStaticParts = arrLDStaticArray[i].Split('\x0003');
                string[] arrAttribListClub = arrLDStaticArray[i + 1].Split('\x0003');
                // A fresh array is made per league, so each LeagueData gets its own club and venue
                // attribute arrays.
                arrAttribArrayClub = new short[arrAttribListClub.Length];
                for (int j = 0; j < arrAttribListClub.Length; j++) {
                    arrAttribArrayClub[j] = short.Parse(arrAttribListClub[j]);
                }

                string[] arrAttribListVenue = arrLDStaticArray[i + 2].Split('\x0003');
                arrAttribArrayVenue = new short[arrAttribListVenue.Length];
                for (int j = 0; j < arrAttribListVenue.Length; j++) {
                    arrAttribArrayVenue[j] = short.Parse(arrAttribListVenue[j]);
                }

                // Leagues are keyed by the id in field 0 of the first row, which later passes use
                // to find GameTimes and AssociationID.
                g_LeagueData[int.Parse(arrLeagueDataStaticParts[0])] = new LeagueData(arrLeagueDataStaticParts, arrAttribArrayClub, arrAttribArrayVenue);
            }

            /*
            Parse club data.
            */

            string[] arrClubDataStaticArray = objData[2].Split('\x0002');

            for (int i = 0; i < arrClubDataStaticArray.Length; i++){
                string[] arrClubDataStaticParts  = arrClubDataStaticArray[i].Split('\x0003');
                short index = short.Parse(arrClubDataStaticParts[0]);
                // g_ClubDataLastClubIndex keeps the highest club index seen, e.g. indices 4, 9, 7
                // leave it at 9 if it started lower.
                if (index > g_ClubDataLastClubIndex) {
                    g_ClubDataLastClubIndex = index;
                }
                g_ClubData[index] = new Club(arrClubDataStaticParts);
                // Field 18 is a second club id mapped back to the index in field 0, letting other
                // data refer to clubs by that id.
                g_ClubDataIDLookup[short.Parse(arrClubDataStaticParts[18])] = index;
                // A transfer list is added only when missing, so a list already present for this
                // club is kept.
                if (!g_clubdata_transferlist.ContainsKey(int.Parse(arrClubDataStaticParts[0]))) {
                    g_clubdata_transferlist.Add(int.Parse(arrClubDataStaticParts[0]), new ListInt());
                }
            }

            /*
            Parse venue data.
            */
            string[] arrVenueDataStaticArray = objData[3].Split('\x0002');
            
            // Section 3 venues are keyed by field 0, and field 7 maps back to that key in
            // g_StadiumDataIDLookup.
            for (int i = 0; i < arrVenueDataStaticArray.Length; i++){
                string[] arrVenueDataStaticParts  = arrVenueDataStaticArray[i].Split('\x0003');
                g_StadiumData[int.Parse(arrVenueDataStaticParts[0])] = new StadiumData(arrVenueDataStaticParts);
                g_StadiumDataIDLookup[int.Parse(arrVenueDataStaticParts[7])] = int.Parse(arrVenueDataStaticParts[0]);
            }
            
            /*
            Parse manager data.
            */
            string[] arrManagerDataStaticArray = objData[8].Split('\x0002');
            
            // Only manager rows whose field 7 is exactly "1" are loaded; all others are skipped.
            for (int i = 0; i < arrManagerDataStaticArray.Length; i++) {
                string[] arrManagerDataStaticParts = arrManagerDataStaticArray[i].Split('\x0003');
                if (arrManagerDataStaticParts[7] == "1") {
                    g_ManagerData[int.Parse(arrManagerDataStaticParts[0])] = new ManagerData(arrManagerDataStaticParts);
                }
            }

            /*
            Parse player data.
            Note that we have 2 sets of data, as with country data - the ID field
            does not always link to the position in the datasets.
            */
            int playerIDCounter = 0;

            string[] arrPDStaticArray = objData[4].Split('\x0002');
            // Section 4 players: rows with an id of zero or below are skipped entirely.
            for (int i = 0; i < arrPDStaticArray.Length; i++){
                string[] arrPDStaticParts  = arrPDStaticArray[i].Split('\x0003');
                int tmpPlayerID = int.Parse(arrPDStaticParts[0]);
                if ( tmpPlayerID > 0){
                    g_PlayerData[tmpPlayerID] = new PlayerData(arrPDStaticParts);
                    // The highest id is tracked so new players can be numbered after it.
                    if(tmpPlayerID > playerIDCounter) {
                        playerIDCounter = tmpPlayerID;
                    }
                    // The external-id lookup is filled only when a row has more than sixteen
                    // fields, so shorter rows can still load without it.
                    if(arrPDStaticParts.Length > 16) {
                        g_playerDataIDLookup[int.Parse(arrPDStaticParts[16])] = int.Parse(arrPDStaticParts[0]);
                    }
                }
            }

            // With ids 3, 10 and 6 the next id is 11; with no positive ids it is 1.
            g_PlayerData_NextPlayerID = playerIDCounter+1;

            /*
            Parse player attribute data.
            */
            string[] arrPD2Array = objData[9].Split('\x0002');
            // Section 9 attribute rows need the player already built from section 4; rows for
            // unknown ids are ignored.
            for (int i = 0; i < arrPD2Array.Length; i++) {
                string[] arrPD2Parts = arrPD2Array[i].Split('\x0003');
                int tmpPlayerID = int.Parse(arrPD2Parts[0]);
                if (g_PlayerData.ContainsKey(tmpPlayerID)) {
                    g_PlayerData[tmpPlayerID].SetAttributeData(arrPD2Parts);
                }
            }

            /*
            Parse rival data.
            */
            string[] arrRivalsArray = objData[7].Split('\x0002');
            // Rivalry rows are stored both ways, each club added to the other's Rivals, and only
            // when both clubs exist.
            for (int i = 0; i < arrRivalsArray.Length; i++){
                string[] arrRivalsParts = arrRivalsArray[i].Split('\x0003');
                short tmpClubIDOne =  short.Parse(arrRivalsParts[0]);
                short tmpClubIDTwo =  short.Parse(arrRivalsParts[1]);
                if (Club.Exists(tmpClubIDOne) && Club.Exists(tmpClubIDTwo)){
                    g_ClubData[tmpClubIDOne].Rivals.Add(tmpClubIDTwo);
                    g_ClubData[tmpClubIDTwo].Rivals.Add(tmpClubIDOne);
                }
            }

            /*
            Parse player to club memberships.
            */
            string[] arrPlayerClubArray = objData[5].Split('\x0002');
            // First pass over section 5: each player is placed at the club in field 1 and both
            // player-to-club tables point there.
            for (int i = 0; i < arrPlayerClubArray.Length; i++) {
                string[] arrPlayerClubParts = arrPlayerClubArray[i].Split('\x0003');
                int tmpPlayerId = int.Parse(arrPlayerClubParts[0]);
                short tmpClubID  = short.Parse(arrPlayerClubParts[1]);
                if (PlayerData.PlayerExists(tmpPlayerId) && Club.Exists(tmpClubID)) {
                    // A ClubPlayer entry is created on first use of a club, ahead of the AddPlayer
                    // call on it.
                    if (!g_ClubPlayer.ContainsKey(tmpClubID)) {
                        g_ClubPlayer.Add(tmpClubID, new ClubPlayer());
                    }
                    ClubPlayer.AddPlayer(tmpClubID, tmpPlayerId, DateTime.MinValue);
                    g_playerclub[tmpPlayerId] = tmpClubID;
                    g_playerclub_int[tmpPlayerId] = tmpClubID;
                }
            }

            // Second pass over the same rows, run after the first so each player is already in the
            // field 1 squad when moved.
            for (int i = 0; i < arrPlayerClubArray.Length; i++) {
                string[] arrPlayerClubParts = arrPlayerClubArray[i].Split('\x0003');
                int tmpPlayerId = int.Parse(arrPlayerClubParts[0]);
                short tmpClubID = short.Parse(arrPlayerClubParts[1]);
                if ( PlayerData.PlayerExists(tmpPlayerId) && Club.Exists(tmpClubID) && arrPlayerClubParts.Count() >= 3) { 
                    short fromClubID = short.Parse(arrPlayerClubParts[2]);
                    // A nonzero existing club in field 2 is treated as the player's source club: a
                    // transfer from it to the field 1 club is logged with value -1 and the
                    // earliest date.
                    if (fromClubID != 0 && Club.Exists(tmpClubID) && Club.Exists(fromClubID)) {
                        short toClubID = tmpClubID;
                        Transfers.addTransferToHistory(tmpPlayerId, fromClubID, toClubID, -1, DateTime.MinValue);
                        // g_playerclub and the squad lists now point to the source club, while
                        // g_playerclub_int keeps the field 1 club from the first pass.
                        g_playerclub[tmpPlayerId] = fromClubID;
                        ClubPlayer.RemovePlayer(toClubID, tmpPlayerId);
                        ClubPlayer.AddPlayer(fromClubID, tmpPlayerId, DateTime.MinValue);
                    }
                }
            }

            /*
            Parse club cup stadium data.  Add it to the cup data we already
            populated - the cup data and venue data are not linked directly
            in the underlying source data (would require 3 table entries).
            */
            string[] arrClubCupData = objData[14].Split('\x0002');
            for (int i = 0; i < arrClubCupData.Length; i++) {
                string[] arrClubCupDataStaticParts = arrClubCupData[i].Split('\x0003');
                // Field 2 is the country code and field 1 the stadium id. The stadium is added
                // once to every filled cup slot of that country.
                if(g_CupData.ContainsKey(arrClubCupDataStaticParts[2])) { //2 == countrycode
                    foreach(CupData glcd in g_CupData[arrClubCupDataStaticParts[2]]) {
                        if (glcd != null && !glcd.stadiumID.Contains(int.Parse(arrClubCupDataStaticParts[1])))
                            glcd.stadiumID.Add(int.Parse(arrClubCupDataStaticParts[1]));
                    }
                }
            }

            /*
            Parse league game times.
            */
            string[] arrLeagueTimeData = objData[15].Split('\x0002');
            // Section 15 rows give league id, a number, a date-time text and, in field 5, a row
            // kind.
            for (int i = 0; i < arrLeagueTimeData.Length; i++) {
                string[] arrLeagueTimeDataParts = arrLeagueTimeData[i].Split('\x0003');
                int leagueID = int.Parse(arrLeagueTimeDataParts[0]);
                // Only "League" rows for an already loaded league are kept; others are skipped.
                if (arrLeagueTimeDataParts[5] == "League" && g_LeagueData.ContainsKey(leagueID)) {
                    // DateTime.Parse reads field 2 with the current culture's rules and throws on
                    // text it cannot parse.
                    KeyValuePair<int, DateTime> kv = new KeyValuePair<int, DateTime>(int.Parse(arrLeagueTimeDataParts[1]), DateTime.Parse(arrLeagueTimeDataParts[2]));
                    g_LeagueData[leagueID].GameTimes.Add(kv);
                }
            }
        }

        /// <summary>
        /// Reloads the resource and repeats the section 8 manager pass alone, overwriting entries
        /// with matching ids and leaving any others in g_ManagerData untouched.
        /// </summary>
        public void PopulateManagerDataAfterLoad(){
            TextAsset DataFile = Resources.Load("DataFile-2019-04") as TextAsset;
            String[] objData = DataFile.ToString().Split('\x0001');
            LogConsole("Split data and got " + objData.Length + " sections");
            string[] arrManagerDataStaticArray = objData[8].Split('\x0002');
            
            for (int i = 0; i < arrManagerDataStaticArray.Length; i++){
                string[] arrManagerDataStaticParts  = arrManagerDataStaticArray[i].Split('\x0003');
                if(arrManagerDataStaticParts[7] == "1"){
                    g_ManagerData[int.Parse(arrManagerDataStaticParts[0])] = new ManagerData(arrManagerDataStaticParts);
                }
            }
        }


        // this goes over leagues, cups and continental comps and adds new non-won ones
        public void AddTrophies() {
            // Only leagues whose AssociationID matches the current user's club get a trophy here.
            foreach(int leagueID in instance.g_LeagueData.Keys) {
                if(instance.g_LeagueData[leagueID].AssociationID == GetCurrentUserClub(instance.g_currUser).AssociationID) {
                    // found managed club's national league
                    LeagueData leagueData = instance.g_LeagueData[leagueID];

                    // build trophy lookup lists
                    List<int> yearIDs = new List<int>();
                    List<int> clubIDs = new List<int>();
                    // Honours keys go into clubIDs and their values into yearIDs, index by index,
                    // so both lists stay the same length and order.
                    foreach(short year in leagueData.Honours.Keys) {
                        yearIDs.Add(leagueData.Honours[year]);
                        clubIDs.Add(year);
                    }

                    // Trophies are keyed by name and never replaced, so running this again adds
                    // only names not yet present.
                    if(!g_trophies.ContainsKey(leagueData.Name)) {
                        g_trophies[leagueData.Name] = new Trophy(yearIDs, clubIDs, leagueData.Name, "League - " + leagueID);
                    }
                }
            }

            // The user club's association code must be a key in g_CupData, which is filled from
            // section 13.
            for(int i=0;i< g_CupData[CountryData.GetCode(GetCurrentUserClub(instance.g_currUser).AssociationID)].Length;i++){
                if(g_CupData[CountryData.GetCode(GetCurrentUserClub(instance.g_currUser).AssociationID)][i] != null) {
                    CupData cupData = g_CupData[CountryData.GetCode(GetCurrentUserClub(instance.g_currUser).AssociationID)][i];
                    string identifier = CountryData.GetCode(GetCurrentUserClub(instance.g_currUser).AssociationID) + " - " + i;
                    // Slots 0 and 1 get identifiers such as "ENG - 0"; slot 2 becomes
                    // "CommunityShield" and slot 3 "EuroSuperCup".
                    if(i == 2) {
                        identifier = "CommunityShield";
                    }
                    else if(i == 3) {
                        identifier = "EuroSuperCup";
                    }
                    // Slots with the same name share one trophy: when slots 0 and 1 both have an
                    // empty name, only slot 0 is added.
                    if(!g_trophies.ContainsKey(cupData.Name)) {
                        g_trophies[cupData.Name] = new Trophy(new List<int>(), new List<int>(), cupData.Name, identifier);
                    }
                }
            }

            // Every continental competition gets a trophy "Cont - " plus its id, unless its name
            // is already used.
            foreach(ContinentalComp value in g_continentalCompetitions.Values) {
                if(!g_trophies.ContainsKey(value.name)) {
                    g_trophies[value.name] = new Trophy(new List<int>(), new List<int>(), value.name, "Cont - " + value.competitionid);
                }
            }
        }

        /// <summary>
        /// Returns true and opens the job offers modal when the sacking check fires; returns false
        /// otherwise, and always false while debug tools processing is on.
        /// </summary>
        public bool checkedManagerSackng()
        {
            if (DEBUG_TOOLS_PROCESSING == true) return false;

            int tmpCurrUser = g_currUser;
            int currClubID = this.ManagedClub[tmpCurrUser].ClubID;

            // The remainder is zero on about one call in sixty, given an evenly spread generator.
            int randomiseSacking = instance.Random.GetRand() % 60;
            short NumLeagueGamesPlayedByCurClub = Club.GetNumberOfLeagueGamesPlayed(this.ManagedClub[tmpCurrUser].ClubID);
            // All three must hold: more than eight league games (nine or more), a zero remainder,
            // and a manager reputation strictly above the club's average rating.
            if(NumLeagueGamesPlayedByCurClub > 8 && randomiseSacking == 0 && instance.ManagedProfile.CalculateCurrentClubManagerRep() > Club.GetAverageRating(this.ManagedClub[tmpCurrUser].ClubID)) {
                ModalController.Instance().showJobOffersModal();
                return true;
            }
            return false;
        }

    }
}
