/*
 * Refreshes the overview panels of a match screen while a match is played: each squad's player
 * rows (rating, substitution minute, card icon, fitness), a feed of goal and card events from
 * other games, a list of all fixtures with running scores, and a live league or group table that
 * is re-sorted as results change. Panels are found on every call by walking down from
 * "OverlayCanvasMatch", and new rows are clones of a "DetailsHelper" template. The shared state is
 * the partial-class fields seLiveScores with liveScoresCounter marking the current event,
 * seAllGames, and seLiveTable. Fixture rows are named after the home club ID and table rows after
 * the club name, so the Draw methods must run before the update methods that look those rows up by
 * name.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System;
using Random = UnityEngine.Random;

namespace cyberio
{
    public partial class SeController : MonoBehaviour
    {

        /// <summary>
        /// Index i of each playerStats array maps to child 1 + i of the team panel, so children 0
        /// and 1 are never touched here. Indexes up to 11 are treated as starters, whose rating is
        /// always shown, and higher indexes as bench players.
        /// </summary>
        void UpdatePlayerStats()
        {



           

            // The arrays are re-read into the fields on every call, so the rows always reflect the
            // latest match stats.
            homePlayers = sm.match.matchStats.teams["home"].playerStats;
            awayPlayers = sm.match.matchStats.teams["away"].playerStats;


            // Slot 0 of the array is never read. Index 1 fills child 2 of the panel.
            for (var i = 1; i < homePlayers.Length; i++)
            {
                // check for sub on/off
                var playerOff = sm.match.matchStats.teams["home"].sub.Exists(x => x.playerOff == i);
                var playerOn = sm.match.matchStats.teams["home"].sub.Exists(x => x.playerOn == i);

                var playerRow = homePlayersPanel.transform.GetChild(1 + i).gameObject;

                // rating
                //
                if (i <= 11)
                {
                    playerRow.transform.Find("Rating").GetComponentInChildren<Text>().text = homePlayers[i].perf.ToString();
                    playerRow.transform.Find("Rating").GetComponentInChildren<Text>().color = Game.instance.getColourForText(homePlayers[i].perf);
                }
                else
                {
                    // A bench player shows "-" in white until a substitution brings them on. After
                    // that, their rating and its colour are shown as for a starter.
                    playerRow.transform.Find("Rating").GetComponentInChildren<Text>().text = playerOn ? homePlayers[i].perf.ToString() : "-";
                    if(playerOn)
                        playerRow.transform.Find("Rating").GetComponentInChildren<Text>().color = Game.instance.getColourForText(homePlayers[i].perf);
                    else
                        playerRow.transform.Find("Rating").GetComponentInChildren<Text>().color = Color.white;
                }

                // sub
                //
                if (playerOff)
                {
                    // Find returns the first matching substitution. Its time is divided by 60 and
                    // rounded up, so 3001 gives 51 and exactly 3000 gives 50.
                    var subTime = (int)Mathf.Ceil(sm.match.matchStats.teams["home"].sub.Find(x => x.playerOff == i).time / 60f);

                    // playerOff is always true inside this block, so the icon is only ever
                    // switched on here and is never hidden by this method.
                    playerRow.transform.Find("SubOff").gameObject.SetActive(playerOff);
                    playerRow.transform.Find("SubOff/Text").GetComponent<Text>().text = subTime.ToString();
                }
                if (playerOn)
                {
                    var subTime = (int)Mathf.Ceil(sm.match.matchStats.teams["home"].sub.Find(x => x.playerOn == i).time / 60f);

                    playerRow.transform.Find("SubOn").gameObject.SetActive(playerOn);
                    playerRow.transform.Find("SubOn/Text").GetComponent<Text>().text = subTime.ToString();
                }

                // cards
                //
                SetPlayerStatsCardimage(homePlayers[i], playerRow);

                // stamina
                //
                playerRow.transform.Find("Fitness").GetComponent<Text>().text = homePlayers[i].fitness + "%";

            }

            // Same steps as the home loop, applied to the away panel and the away team's
            // substitutions.
            for (var i = 1; i < awayPlayers.Length; i++)
            {
                // check for sub on/off
                var playerOff = sm.match.matchStats.teams["away"].sub.Exists(x => x.playerOff == i);
                var playerOn = sm.match.matchStats.teams["away"].sub.Exists(x => x.playerOn == i);

                var playerRow = awayPlayersPanel.transform.GetChild(1 + i).gameObject;

                // rating
                //
                if(i <= 11)
                {
                    playerRow.transform.Find("Rating").GetComponentInChildren<Text>().text = awayPlayers[i].perf.ToString();
                    playerRow.transform.Find("Rating").GetComponentInChildren<Text>().color = Game.instance.getColourForText(awayPlayers[i].perf);
                }
                else
                {
                    playerRow.transform.Find("Rating").GetComponentInChildren<Text>().text = playerOn ? awayPlayers[i].perf.ToString() : "-";
                    if(playerOn)
                        playerRow.transform.Find("Rating").GetComponentInChildren<Text>().color = Game.instance.getColourForText(awayPlayers[i].perf);
                    else
                        playerRow.transform.Find("Rating").GetComponentInChildren<Text>().color = Color.white;
                }
                
                // sub
                //
                if (playerOff)
                {
                    var subTime = (int)Mathf.Ceil(sm.match.matchStats.teams["away"].sub.Find(x => x.playerOff == i).time / 60f);

                    playerRow.transform.Find("SubOff").gameObject.SetActive(playerOff);
                    playerRow.transform.Find("SubOff/Text").GetComponent<Text>().text = subTime.ToString();
                }
                if (playerOn)
                {
                    var subTime = (int)Mathf.Ceil(sm.match.matchStats.teams["away"].sub.Find(x => x.playerOn == i).time / 60f);

                    playerRow.transform.Find("SubOn").gameObject.SetActive(playerOn);
                    playerRow.transform.Find("SubOn/Text").GetComponent<Text>().text = subTime.ToString();
                }

                // cards
                //
                SetPlayerStatsCardimage(awayPlayers[i], playerRow);

                // stamina
                //
                playerRow.transform.Find("Fitness").GetComponent<Text>().text = awayPlayers[i].fitness + "%";

            }

            // The row templates are hidden after every refresh, and only when they are active.
            if (homePlayerTemplate.activeSelf) homePlayerTemplate.SetActive(false);
            if (homePlayerSubTemplate.activeSelf) homePlayerSubTemplate.SetActive(false);
            if (awayPlayerTemplate.activeSelf) awayPlayerTemplate.SetActive(false);
            if (awayPlayerSubTemplate.activeSelf) awayPlayerSubTemplate.SetActive(false);
        }


  
        /// <summary>
        /// Picks one card sprite by priority: exactly two yellows first, then one red, then exactly
        /// one yellow. So yc == 2 shows the second-yellow icon even when rc is 1. With no matching
        /// count, the Card object is left as it was rather than hidden.
        /// </summary>
        void SetPlayerStatsCardimage(cPlayerStats player, GameObject playerRow)
        {
            int currYellowcards = player.yc;
            int currRedCards = player.rc;

            if (currYellowcards == 2) //SECOND YELLOW CARD
            {
                playerRow.transform.Find("Card").GetComponent<Image>().sprite = secondYellow;
                playerRow.transform.Find("Card").gameObject.SetActive(true);
            }
            else if (currRedCards == 1) //RED CARD
            {
                playerRow.transform.Find("Card").GetComponent<Image>().sprite = redCard;
                playerRow.transform.Find("Card").gameObject.SetActive(true);
            }
            else if (currYellowcards == 1)//YELLOW CARD
            {
                playerRow.transform.Find("Card").GetComponent<Image>().sprite = yellowCard;
                playerRow.transform.Find("Card").gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Adds one row to the latest-scores feed for the event at seLiveScores[liveScoresCounter].
        /// The counter is read but not advanced here, so the caller must keep it within the list.
        /// </summary>
        void DrawLiveGoalEvent(int minute)
        {
            if (Constants.LIVE_SCORES_ENABLED == false) return;

            // GameObject.Find only returns active objects, so the overlay canvas must be active.
            // Transform.Find below also reaches inactive children, which lets the DetailsHelper
            // template stay hidden.
            GameObject Canvas = GameObject.Find("OverlayCanvasMatch");

            GameObject OverviewMode = Canvas.transform.Find("OverviewMode").gameObject;

            GameObject statsPanel = OverviewMode.transform.Find("statsPanel").gameObject;

            GameObject gameObjct = statsPanel.transform.Find("LatestScores").gameObject;

           

            GameObject container = gameObjct.transform.Find("ScoresContainer/ScrollView/ScoresPanel").gameObject;

           

            GameObject DetailsHelper = container.transform.Find("DetailsHelper").gameObject;



            // The clone starts inactive if the template is inactive. It is filled in and switched
            // on only at the end.
            var detailsHelperClone = UnityEngine.Object.Instantiate(DetailsHelper, DetailsHelper.transform.parent, false);
            RectTransform detailsHClonerTransform = detailsHelperClone.GetComponent<RectTransform>();
            detailsHelperClone.transform.SetParent(container.transform);
            detailsHClonerTransform.localPosition = new Vector3(this.transform.position.x, this.transform.position.y, 0f);
            // The template's scale is copied so that the clone matches it after being re-parented.
            detailsHelperClone.transform.localScale = DetailsHelper.transform.localScale;

            detailsHelperClone.transform.Find("HomeTeamName").GetComponent<Text>().text = seLiveScores[liveScoresCounter].homeClubName;
            detailsHelperClone.transform.Find("AwayTeamName").GetComponent<Text>().text = seLiveScores[liveScoresCounter].awayClubName;
            detailsHelperClone.transform.Find("HomeScore").GetComponent<Text>().text = seLiveScores[liveScoresCounter].homeScore.ToString();
            detailsHelperClone.transform.Find("AwayScore").GetComponent<Text>().text = seLiveScores[liveScoresCounter].awayScore.ToString();

           
            // Goal events write the scorer into the GoalScorerName fields and use the goal icon.
            // All other events are drawn as red cards through the RedCardName fields.
            if (seLiveScores[liveScoresCounter].goalEvent)
            {
                // The object name changes only with the player name, so two events for the same
                // player give clones with the same name.
                detailsHelperClone.name = "goalscorer " + seLiveScores[liveScoresCounter].playerName;
                if (seLiveScores[liveScoresCounter].HomeEvent)
                {

                    
                    detailsHelperClone.transform.Find("HomeTeamName/GoalScorerNameHome").GetComponent<Text>().text = seLiveScores[liveScoresCounter].playerName;
                    detailsHelperClone.transform.Find("HomeTeamName/GoalTime").GetComponent<Text>().text = seLiveScores[liveScoresCounter].eventTime.ToString();

                    // Type 4 appends the own-goal label and type 1 the label under the "p" key.
                    // Any other type leaves the GoalType text as the template has it.
                    if(seLiveScores[liveScoresCounter].type == 4)
                        detailsHelperClone.transform.Find("HomeTeamName/GoalScorerNameHome/GoalType").GetComponent<Text>().text = "(" + Translation.GetText("player-own-goals") + ")";
                    else if (seLiveScores[liveScoresCounter].type == 1)
                        detailsHelperClone.transform.Find("HomeTeamName/GoalScorerNameHome/GoalType").GetComponent<Text>().text = "(" + Translation.GetText("p") + ")";

                }
                else
                {
                  

                   
                    detailsHelperClone.transform.Find("AwayTeamName/GoalScorerNameAway").GetComponent<Text>().text = seLiveScores[liveScoresCounter].playerName;
                    detailsHelperClone.transform.Find("AwayTeamName/GoalTime").GetComponent<Text>().text = seLiveScores[liveScoresCounter].eventTime.ToString();

                    if (seLiveScores[liveScoresCounter].type == 4)
                        detailsHelperClone.transform.Find("AwayTeamName/GoalScorerNameAway/GoalType").GetComponent<Text>().text = "(" + Translation.GetText("player-own-goals") + ")";
                    else if (seLiveScores[liveScoresCounter].type == 1)
                        detailsHelperClone.transform.Find("AwayTeamName/GoalScorerNameAway/GoalType").GetComponent<Text>().text = "(" + Translation.GetText("p") + ")";

                }

                detailsHelperClone.transform.Find("Image").GetComponent<Image>().sprite = goalIcon;

               
            }
            else if (!seLiveScores[liveScoresCounter].goalEvent)
            {
                // Every non-goal event gets the red-card sprite and a RedCardName field, whatever
                // card caused it.
                detailsHelperClone.name = "Carded Player " + seLiveScores[liveScoresCounter].playerName;
                if (seLiveScores[liveScoresCounter].HomeEvent)
                {

                    
                    detailsHelperClone.transform.Find("HomeTeamName/RedCardNameHome").GetComponent<Text>().text = seLiveScores[liveScoresCounter].playerName;
                    detailsHelperClone.transform.Find("HomeTeamName/GoalTime").GetComponent<Text>().text = seLiveScores[liveScoresCounter].eventTime.ToString();
                }
                else
                {
                    

                    
                    detailsHelperClone.transform.Find("AwayTeamName/RedCardNameAway").GetComponent<Text>().text = seLiveScores[liveScoresCounter].playerName;
                    detailsHelperClone.transform.Find("AwayTeamName/GoalTime").GetComponent<Text>().text = seLiveScores[liveScoresCounter].eventTime.ToString();
                }

                detailsHelperClone.transform.Find("Image").GetComponent<Image>().sprite = redCard;
            }
            detailsHelperClone.transform.Find("Versus").GetComponent<Text>().text = Translation.GetText("Versus");

            // The clone is activated only after all of its texts and sprites are set.
            detailsHelperClone.SetActive(true);

           
        }


        /// <summary>
        /// Builds one fixture row per entry of seAllGames, with both scores starting at "0". Each
        /// row is named with the home club ID so that UpDateAllCurrentGamesPlayed can find it
        /// later. If two fixtures share a home club ID, that lookup finds only the first row.
        /// </summary>
        void DrawAllCurrentGamesPlayed()
        {
            if (Constants.LIVE_SCORES_ENABLED == false) return;

            GameObject Canvas = GameObject.Find("OverlayCanvasMatch");

            GameObject OverviewMode = Canvas.transform.Find("OverviewMode").gameObject;

            GameObject statsPanel = OverviewMode.transform.Find("statsPanel").gameObject;

            GameObject gameObjct = statsPanel.transform.Find("AllGames").gameObject;

            

            GameObject container = gameObjct.transform.Find("GamesContainer/ScrollView/GamesPanel").gameObject;

           

            GameObject DetailsHelper = container.transform.Find("DetailsHelper").gameObject;

           


            for (int i = 0; i < seAllGames.Count; i++)
            {
                // Rows are appended in list order under the GamesPanel container, after any
                // existing children.
                var detailsHelperClone = UnityEngine.Object.Instantiate(DetailsHelper, DetailsHelper.transform.parent, false);
                RectTransform detailsHClonerTransform = detailsHelperClone.GetComponent<RectTransform>();
                detailsHelperClone.transform.SetParent(container.transform);
                detailsHClonerTransform.localPosition = new Vector3(this.transform.position.x, this.transform.position.y, 0f);
                detailsHelperClone.transform.localScale = DetailsHelper.transform.localScale;

                int homeID = seAllGames[i].homeClubID;

                detailsHelperClone.name = homeID.ToString();
                detailsHelperClone.transform.Find("HomeName").GetComponent<Text>().text = seAllGames[i].homeClubName;
                detailsHelperClone.transform.Find("AwayName").GetComponent<Text>().text = seAllGames[i].awayClubName;
                detailsHelperClone.transform.Find("HomeScore").GetComponent<Text>().text = "0";
                detailsHelperClone.transform.Find("AwayScore").GetComponent<Text>().text = "0";
                detailsHelperClone.transform.Find("Versus").GetComponent<Text>().text = Translation.GetText("Versus");


                detailsHelperClone.SetActive(true);
            }
        }

        /// <summary>
        /// Creates one table row per seLiveTable entry in the list's current order, with positions
        /// numbered from 1. Each row is named with Club.GetName of the entry's clubID.
        /// UpdateLivetable later looks rows up by the entry's clubName, so the two names must
        /// agree.
        /// </summary>
        void DrawLeagueTablesTesting(bool continentalCup)
        {
            if (Constants.LIVE_SCORES_ENABLED == false) return;

            GameObject Canvas = GameObject.Find("OverlayCanvasMatch");

            GameObject OverviewMode = Canvas.transform.Find("OverviewMode").gameObject;


            GameObject statsPanel = OverviewMode.transform.Find("statsPanel").gameObject;

            GameObject gameObjct = statsPanel.transform.Find("Table").gameObject;

            GameObject container = gameObjct.transform.Find("ScoresContainer/ScrollView/ScoresPanel").gameObject;

           

            GameObject DetailsHelper = container.transform.Find("DetailsHelper").gameObject;

            // The managed club's ID is passed to every row so that drawLeagueRow can highlight
            // that club.
            short ClubID = managedClubID;

            int clubPositionInLeague = Club.GetLeaguePosition(ClubID) - 1;
            int leagueID = Club.GetLeagueDataId(ClubID);
            int division;
            division = Club.GetDivision(ClubID);
            var leagueData = Helpers.GetLeagueFromSeason (leagueID);


            for (var i = 0; i < seLiveTable.Count; i++)
            {

                var detailsHelperClone = UnityEngine.Object.Instantiate(DetailsHelper, DetailsHelper.transform.parent, false);
                RectTransform detailsHClonerTransform = detailsHelperClone.GetComponent<RectTransform>();
                detailsHelperClone.transform.SetParent(container.transform);
                detailsHClonerTransform.localPosition = new Vector3(this.transform.position.x, this.transform.position.y, 0f);

                if (continentalCup)
                {
                    //smaller padding for new cup labels (old label padding is hardcoded in prefab)
                    VerticalLayoutGroup vertLayout = container.GetComponent<VerticalLayoutGroup>();
                    // For continental cups the container's top padding is set to zero and the
                    // other sides are kept. It is reassigned on each pass with the same result.
                    vertLayout.padding = new RectOffset(vertLayout.padding.left, vertLayout.padding.right, 0, vertLayout.padding.bottom);
                }

                detailsHelperClone.transform.localScale = DetailsHelper.transform.localScale;

                // The displayed position is 1-based, while i stays the 0-based index into
                // seLiveTable.
                var pos = i + 1;
                var clubID = seLiveTable[i].clubID;

                detailsHelperClone.name = Club.GetName(clubID);
                
                drawLeagueRow(detailsHelperClone, ClubID, i, pos);
            }
        }


        /// <summary>
        /// Fills one table row from seLiveTable[index]. Note that goal difference here comes from
        /// StartingGD, whereas the update methods write currentGoalDifference.
        /// </summary>
        void drawLeagueRow(GameObject currRow, short ClubID, int index, int pos)
        {


            if (Constants.LIVE_SCORES_ENABLED == false) return;

            currRow.transform.Find("GoalDiff").GetComponent<Text>().text = seLiveTable[index].StartingGD.ToString();
            currRow.transform.Find("Points").GetComponent<Text>().text = seLiveTable[index].currentPoints.ToString();
            currRow.transform.Find("Pos").GetComponent<Text>().text = pos.ToString();
            currRow.transform.Find("Played").GetComponent<Text>().text = seLiveTable[index].played.ToString();
            currRow.transform.Find("ClubName").GetComponent<Text>().text = seLiveTable[index].clubName;

            // The logo file name comes from the global club data indexed by the entry's clubID, so
            // that clubID must be a valid index there.
            string imageName = Game.instance.g_ClubData[seLiveTable[index].clubID].LogoFilename;

            Image image = currRow.transform.Find("ClubImage/Image").GetComponent<Image>();

            // The logo loads asynchronously in a coroutine hosted on Game.instance. The row can
            // appear before its image does, and the load is tied to that object's lifetime rather
            // than this controller's.
            Game.instance.StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(imageName), imageName, image, Game.instance.cachedClubImages, "SM2019_club_image_cache", "https://logos.example/images/logos/clubs/"));

            // The highlight is chosen by comparing club names, not IDs, so a different club with
            // the same name would also be highlighted.
            if (seLiveTable[index].clubName == Club.GetName(ClubID))
            {
                currRow.transform.Find("TeamHighlight").gameObject.SetActive(true);
            }
            else
            {
                currRow.transform.Find("TeamHighlight").gameObject.SetActive(false);
            }

            // With firstDraw false, the arrow compares currentPosition with StartPosition
            // directly, without the +1 that the update methods apply.
            DrawleaguePositionChange(currRow, index,false);

            currRow.SetActive(true);
        }

        /// <summary>
        /// Writes the score of the current event into its fixture row when the clock matches the
        /// event's minute. Since &amp;&amp; binds tighter than ||, a match needs either eventTime
        /// == minute with time below 3600, or eventTime == minute + 60 with time above 3600. For
        /// example, minute 10 at time 4000 matches an event at 70. A time of exactly 3600 matches
        /// neither case.
        /// </summary>
        void UpDateAllCurrentGamesPlayed(int minute, float time)
        {
            if (Constants.LIVE_SCORES_ENABLED == false) return;

            GameObject Canvas = GameObject.Find("OverlayCanvasMatch");

            GameObject OverviewMode = Canvas.transform.Find("OverviewMode").gameObject;


            GameObject statsPanel = OverviewMode.transform.Find("statsPanel").gameObject;

            GameObject gameObjct = statsPanel.transform.Find("AllGames").gameObject;

            GameObject container = gameObjct.transform.Find("GamesContainer/ScrollView/GamesPanel").gameObject;
           

             GameObject DetailsHelper = container.transform.Find("DetailsHelper").gameObject;

            // 60 serves as the minute offset, and its square, 3600, is the time boundary between
            // the two cases.
            int maxMinutes = 60;

            for (int i = 0; i < seAllGames.Count; i++)
            {
                for (int e =0; e < seLiveScores.Count; e++)
                {
                    // Only the pass where e equals liveScoresCounter does anything. The row it
                    // writes depends on neither i nor e, and break leaves only the inner loop.
                    if(e == liveScoresCounter)
                    {
                        if (minute == seLiveScores[liveScoresCounter].eventTime && time < maxMinutes *maxMinutes || seLiveScores[liveScoresCounter].eventTime == maxMinutes + minute && time > maxMinutes * maxMinutes)
                        {
                            // Transform.Find returns null when no row has that home club ID as its
                            // name, and reading .gameObject then throws. DrawAllCurrentGamesPlayed
                            // must have created the rows first.
                            GameObject prev = container.transform.Find(seLiveScores[liveScoresCounter].homeClubID.ToString()).gameObject;
                           
                            prev.transform.Find("HomeScore").GetComponent<Text>().text = seLiveScores[liveScoresCounter].homeScore.ToString();
                            prev.transform.Find("AwayScore").GetComponent<Text>().text = seLiveScores[liveScoresCounter].awayScore.ToString();
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Table update for continental groups. It locates the two clubs of a result, writes their
        /// points and goal difference, re-sorts seLiveTable, reorders the rows to match, and
        /// renumbers positions for the group's club count. When livesScoresIndex is -1, the clubs
        /// come from the current match's fixture names rather than from ClubID.
        /// </summary>
        void UpdateLivetable(short[] ClubID,int livesScoresIndex, bool continentalCup)
        {

            GameObject Canvas = GameObject.Find("OverlayCanvasMatch");

            GameObject OverviewMode = Canvas.transform.Find("OverviewMode").gameObject;

            GameObject statsPanel = OverviewMode.transform.Find("statsPanel").gameObject;

            GameObject gameObjct = statsPanel.transform.Find("Table").gameObject;

           

            GameObject container = gameObjct.transform.Find("ScoresContainer/ScrollView/ScoresPanel").gameObject;

            

            GameObject DetailsHelper = container.transform.Find("DetailsHelper").gameObject;


            // Both indexes default to 0, so a club whose name is not found is treated as the entry
            // at index 0.
            int[] clubLiveTableIndex = new int[2];

            if (livesScoresIndex != -1)
            {

                for (var i = 0; i < seLiveTable.Count; i++)
                {
                    if (seLiveTable[i].clubName == Club.GetName(ClubID[0]))
                        clubLiveTableIndex[0] = i;

                    if (seLiveTable[i].clubName == Club.GetName(ClubID[1]))
                        clubLiveTableIndex[1] = i;
                }

                // An early return happens when both indexes are still 0. That is the case when
                // neither name matched, or when the only matches were at index 0.
                if (clubLiveTableIndex[0] == 0 && clubLiveTableIndex[1] == 0)
                {
                    
                    return;
                }
            }
            else
            {
                cMatch cMatch = this.sm.match;
                for (var i = 0; i < seLiveTable.Count; i++)
                {
                    if (seLiveTable[i].clubName == cMatch.fixtureInfo.home.name)
                        clubLiveTableIndex[0] = i;

                    if (seLiveTable[i].clubName == cMatch.fixtureInfo.away.name)
                        clubLiveTableIndex[1] = i;
                }

            }


            
            // Rows are found by club name. A missing row makes Find return null, and the
            // .gameObject access then throws.
            GameObject prevHome = container.transform.Find(seLiveTable[clubLiveTableIndex[0]].clubName).gameObject;
            GameObject prevAway = container.transform.Find(seLiveTable[clubLiveTableIndex[1]].clubName).gameObject;

            
           prevHome.transform.Find("Points").GetComponent<Text>().text = seLiveTable[clubLiveTableIndex[0]].currentPoints.ToString();
            prevHome.transform.Find("GoalDiff").GetComponent<Text>().text = seLiveTable[clubLiveTableIndex[0]].currentGoalDifference.ToString();

            
            prevAway.transform.Find("Points").GetComponent<Text>().text = seLiveTable[clubLiveTableIndex[1]].currentPoints.ToString();
            
            prevAway.transform.Find("GoalDiff").GetComponent<Text>().text = seLiveTable[clubLiveTableIndex[1]].currentGoalDifference.ToString();

          

            // LINQ OrderByDescending is a stable sort, so clubs level on points and goal
            // difference keep their previous relative order. The new list holds the same entries,
            // so later writes such as currentPosition change those entries.
            seLiveTable = seLiveTable
                          .OrderByDescending(value => value.currentPoints)
                          .ThenByDescending(value => value.currentGoalDifference)
                          .ToList(); 

            // This flag is never set to true in this method, so the renumbering block below always
            // runs.
            bool cupNeedsTieBreaker = false;


           


           

            // Moving each row to sibling index i makes the container's children follow the sorted
            // order, which the layout group uses for display order.
            for (var i = 0; i < seLiveTable.Count; i++)
            {
                prevHome = container.transform.Find(seLiveTable[i].clubName).gameObject;
                prevHome.transform.SetSiblingIndex(i);

            }


            int numClubs = 0;

            // The club count comes from group 0 of the competition of g_matchday_nextfix.
            // seLiveTable needs at least that many entries, or the indexing below goes out of
            // range.
            ContinentalComp contComp = Game.instance.g_continentalCompetitions[Game.instance.g_matchday_nextfix.competitionid];

            numClubs = contComp.groups[0].numclubs;


            

            if (cupNeedsTieBreaker == false)
            {
                int pos = 1;

                for (var i = 0; i < numClubs; i++)
                {
                    prevHome = container.transform.Find(seLiveTable[i].clubName).gameObject;
                    prevHome.transform.Find("Pos").GetComponent<Text>().text = pos.ToString();
                    // currentPosition is stored 0-based while the Pos text is 1-based. For
                    // example, i = 0 writes "1" and stores 0.
                    seLiveTable[i].currentPosition = i;

                    // With firstDraw true, currentPosition + 1 is compared with StartPosition. A
                    // club now at index 1 with StartPosition 3 gives 2 < 3, so it gets the up
                    // arrow.
                    DrawleaguePositionChange(prevHome, i, true);

                    pos++;

                }
            }

            
            // These indexes were taken from the list before the sort above.
            seLiveTable[clubLiveTableIndex[0]].redraw = false;
            seLiveTable[clubLiveTableIndex[1]].redraw = false;
        }



        /// <summary>
        /// League version of the table update. It differs from the continental one in three ways:
        /// it checks found entries against the live score's club IDs, it sorts by club name as a
        /// third key, and it renumbers as many rows as the league of the first entry has clubs.
        /// </summary>
        void UpdateLivetable(short[] ClubID, int livesScoresIndex)
        {

            GameObject Canvas = GameObject.Find("OverlayCanvasMatch");

            GameObject OverviewMode = Canvas.transform.Find("OverviewMode").gameObject;

            GameObject statsPanel = OverviewMode.transform.Find("statsPanel").gameObject;

            GameObject gameObjct = statsPanel.transform.Find("Table").gameObject;

            

            GameObject container = gameObjct.transform.Find("ScoresContainer/ScrollView/ScoresPanel").gameObject;

            

            GameObject DetailsHelper = container.transform.Find("DetailsHelper").gameObject;


            int[] clubLiveTableIndex = new int[2];

            if (livesScoresIndex != -1)
            {

                for (var i = 0; i < seLiveTable.Count; i++)
                {
                    if (seLiveTable[i].clubName == Club.GetName(ClubID[0]))
                        clubLiveTableIndex[0] = i;

                    if (seLiveTable[i].clubName == Club.GetName(ClubID[1]))
                        clubLiveTableIndex[1] = i;
                }

                // If the entry found by name does not carry the live score's home club ID, the
                // entry with that ID is searched instead. Its currentPosition is then used as the
                // list index, which equals its index in the list after the last renumbering pass.
                if (seLiveTable[clubLiveTableIndex[0]].clubID != seLiveScores[livesScoresIndex].homeClubID)
                {
                    for (var i = 0; i < seLiveTable.Count; i++)
                    {
                        if (seLiveTable[i].clubID == seLiveScores[livesScoresIndex].homeClubID)
                        {
                            clubLiveTableIndex[0] = seLiveTable[i].currentPosition;
                        }
                    }
                }

                // The same ID check as for the home club, applied to the away club.
                if (seLiveTable[clubLiveTableIndex[1]].clubID != seLiveScores[livesScoresIndex].awayClubID)
                {
                    for (var i = 0; i < seLiveTable.Count; i++)
                    {
                        if (seLiveTable[i].clubID == seLiveScores[livesScoresIndex].awayClubID)
                        {
                            clubLiveTableIndex[1] = seLiveTable[i].currentPosition;
                        }
                    }
                }

            }
            else
            {
                cMatch cMatch = this.sm.match;
                for (var i = 0; i < seLiveTable.Count; i++)
                {
                    if (seLiveTable[i].clubName == cMatch.fixtureInfo.home.name)
                        clubLiveTableIndex[0] = i;

                    if (seLiveTable[i].clubName == cMatch.fixtureInfo.away.name)
                        clubLiveTableIndex[1] = i;
                }

            }

            GameObject prevHome = container.transform.Find(seLiveTable[clubLiveTableIndex[0]].clubName).gameObject;
            GameObject prevAway = container.transform.Find(seLiveTable[clubLiveTableIndex[1]].clubName).gameObject;

            //Update Goal Difference
            prevHome.transform.Find("Points").GetComponent<Text>().text = seLiveTable[clubLiveTableIndex[0]].currentPoints.ToString();
            prevHome.transform.Find("GoalDiff").GetComponent<Text>().text = seLiveTable[clubLiveTableIndex[0]].currentGoalDifference.ToString();

            prevAway.transform.Find("Points").GetComponent<Text>().text = seLiveTable[clubLiveTableIndex[1]].currentPoints.ToString();
            prevAway.transform.Find("GoalDiff").GetComponent<Text>().text = seLiveTable[clubLiveTableIndex[1]].currentGoalDifference.ToString();

            // The third key, club name in descending order, places clubs still level on points and
            // goal difference in reverse alphabetical order.
            seLiveTable = seLiveTable
                          .OrderByDescending(value => value.currentPoints)
                          .ThenByDescending(value => value.currentGoalDifference)
                          .ThenByDescending(value => value.clubName)
                          .ToList();


            for (var i = 0; i < seLiveTable.Count; i++)
            {
                prevHome = container.transform.Find(seLiveTable[i].clubName).gameObject;
                prevHome.transform.SetSiblingIndex(i);

            }

       
            // The club count is taken from the league of the first entry after sorting. This
            // assumes every entry belongs to that league.
            League vs = Helpers.GetLeagueFromSeason(seLiveTable[0].leagueID);

            int pos = 1;

            for (var i = 0; i < vs.NumClubs; i++)
            {
                prevHome = container.transform.Find(seLiveTable[i].clubName).gameObject;
                prevHome.transform.Find("Pos").GetComponent<Text>().text = pos.ToString();
                seLiveTable[i].currentPosition = i;

                DrawleaguePositionChange(prevHome, i, true);

                pos++;

            }


            seLiveTable[clubLiveTableIndex[0]].redraw = false;
            seLiveTable[clubLiveTableIndex[1]].redraw = false;
        }


        /// <summary>
        /// Sets the row's arrow sprite by comparing currentPosition, plus 1 when firstDraw is true,
        /// with StartPosition. Greater means the club has gone down, smaller means it has gone up,
        /// and equal gives the neutral sprite. For example, currentPosition 4 with firstDraw true
        /// gives 5, which against StartPosition 5 shows the neutral icon.
        /// </summary>
        void DrawleaguePositionChange(GameObject currRow, int index, bool firstDraw)
        {




            int firstDrawIndex = 0;

            if (firstDraw == true)
                firstDrawIndex = 1;


            // Sprites are loaded from Resources by name on every call, so each name must exist
            // under a Resources folder.
            if (seLiveTable[index].currentPosition + firstDrawIndex > seLiveTable[index].StartPosition) //Going down
                currRow.transform.Find("ArrowImage").GetComponent<Image>().sprite = Resources.Load<Sprite>("morale_05_very_poor");
            else if (seLiveTable[index].currentPosition + firstDrawIndex < seLiveTable[index].StartPosition) //Going up
                currRow.transform.Find("ArrowImage").GetComponent<Image>().sprite = Resources.Load<Sprite>("morale_01_very_good");
            else
                currRow.transform.Find("ArrowImage").GetComponent<Image>().sprite = Resources.Load<Sprite>("morale_03_ok");
        }
    }
}
