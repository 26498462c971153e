/*
 * Fills a post-match report screen from a Fixture record: score header, match facts drawn as
 * team-coloured bars, the man of the match panel, both lineups and a clickable event timeline. It
 * also handles the continue button, which may show an interstitial advert first.
 * InitMatchReportScreen must run first, because it resolves the UI child objects and wires the tab
 * buttons. DrawMatchReport then stores the fixture and calls FillFixtureData, which builds the
 * per-player dictionaries, formation lists and sorted event list that every later draw step reads.
 * The three panels are switched by ShowMatchReportTab, and the timeline is laid out in a coroutine
 * on Game.instance after waiting for the end of the frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using UnityEngine.EventSystems;

namespace cyberio
{
  public class MatchReportScreen : MonoBehaviour
  {
    /// <summary>
    /// Only MatchStats is passed in the shown calls; ShowTab uses it to decide whether the match
    /// facts block is visible.
    /// </summary>
    private enum MatchReportTabs
    {
      MatchStats,
      MatchEvents
    };

    /// <summary>
    /// Side a player or event belongs to. It is decided everywhere by whether the player ID is a
    /// key in homePlayers, so any ID not found there is treated as away.
    /// </summary>
    private enum MatchReportTeam
    {
      Home,
      Away
    };

    /// <summary>
    /// The numeric values are stored as the second element of each matchEvents entry and decide the
    /// order of same-minute events in the sort. Goal is 0 and Sub is 5, so reordering members
    /// changes both event lookup and ordering.
    /// </summary>
    private enum MatchEventType
    {
      Goal,
      Assist,
      Injury,
      YellowCard,
      RedCard,
      Sub
    };

    /// <summary>
    /// Sprites assigned in the Inspector and copied onto each instantiated timeline marker
    /// according to its event type.
    /// </summary>
    [SerializeField]
    public Sprite goalIcon;
    [SerializeField]
    public Sprite assistIcon;
    [SerializeField]
    public Sprite yellowCardIcon;
    [SerializeField]
    public Sprite redCardIcon;
    [SerializeField]
    public Sprite injuryIcon;
    [SerializeField]
    public Sprite subIcon;
    /// <summary>
    /// When true, every panel is looked up under a BottomPanel child and the continue buttons are
    /// never looked up or wired.
    /// </summary>
    public bool isModal;
    /// <summary>
    /// Set by DrawMatchReport. DrawHomeTeam, DrawLineup and ShouldShowAdvert read this field rather
    /// than a parameter, so it must be set before they run.
    /// </summary>
    Fixture fixture;
    GameObject topPanel;
    GameObject homeTeamStats;
    GameObject MatchStats;
    GameObject awayTeamStats;
    GameObject lineupPlayerRow;
    Button continueBtn;
    GameObject HeaderTabs;
    GameObject timelineContainer;
    Button homeHelperBtn;
    /// <summary>
    /// Shown instead of continueBtn when the managed club's MatchdayType is not zero.
    /// </summary>
    GameObject continueBtnDiabled;
    public GameObject gameCanvasDesktop;
    public GameObject overlayCanvasDesktop;
    GameObject matchEventsContainer;
    GameObject homeEventRow;
    GameObject awayEventRow;
    GameObject homeGoalRow;
    GameObject awayGoalRow;
    GameObject homeSubRow;
    GameObject awaySubRow;
    /// <summary>
    /// Copied from fixture.clubid in FillFixtureData; any formation entry whose clubid differs from
    /// homeClubID goes to the away list.
    /// </summary>
    int homeClubID;
    int awayClubID;
    /// <summary>
    /// Keyed by player ID and rebuilt on each FillFixtureData call. Each player's goal, assist,
    /// card, injury and sub records are attached to its entry.
    /// </summary>
    Dictionary<int, MatchReportPlayer> homePlayers;
    Dictionary<int, MatchReportPlayer> awayPlayers;
    /// <summary>
    /// Index 0 supplies the formation name shown on each team tab, so each side needs at least one
    /// entry.
    /// </summary>
    List<Formation> homeFormations;
    List<Formation> awayFormations;
    /// <summary>
    /// Each entry is {minute, (int)MatchEventType, index into the matching fixture list}, and
    /// FillFixtureData sorts the list with the latest minute first.
    /// </summary>
    List<int[]> matchEvents;
    /// <summary>
    /// Holds the timeline detail popup that is currently open, so a click on another marker can
    /// close it first.
    /// </summary>
    List<GameObject> activePlayers;
    /// <summary>
    /// Tab identifiers passed to ShowMatchReportTab; each one shows exactly one of the three
    /// panels.
    /// </summary>
    const int MATCH_STATS_TAB = 1;
    const int AWAY_STATS_TAB = 2;
    const int HOME_STATS_TAB = 3;
    /// <summary>
    /// Cleared after the first interstitial is shown, so later continue clicks go straight through.
    /// </summary>
    private bool ShowAd = true;

    public void Update()
    {
      
    }
    /// <summary>
    /// Caches the panel objects, sets the translated static labels and adds the tab listeners; it
    /// must run before DrawMatchReport. Listeners are added, not replaced, on each call.
    /// </summary>
    public void InitMatchReportScreen()
    {
      // The modal and full-screen layouts share child names, but the modal one nests them under
      // BottomPanel. If a child is missing, Find returns null and reading .gameObject throws.
      topPanel = isModal ? transform.Find("BottomPanel/TopPanel").gameObject : transform.Find("TopPanel").gameObject;
      homeTeamStats = isModal ? transform.Find("BottomPanel/HomeTeamStats").gameObject : transform.Find("HomeTeamStats").gameObject;
      MatchStats = isModal ? transform.Find("BottomPanel/MatchStats").gameObject : transform.Find("MatchStats").gameObject;
      awayTeamStats = isModal ? transform.Find("BottomPanel/AwayTeamStats").gameObject : transform.Find("AwayTeamStats").gameObject;
      HeaderTabs = isModal ? transform.Find("BottomPanel/Headers").gameObject : transform.Find("Headers").gameObject;
      activePlayers = new List<GameObject>();

      // The lookup is relative to MatchStats, so MatchStats has to be resolved on the line above
      // first.
      timelineContainer = MatchStats.transform.Find("TimelineContainer").gameObject;

      // Only the full-screen report has a continue button; in the modal layout continueBtn and
      // continueBtnDiabled stay null.
      if (!isModal)
      {
        // On desktop the button sits in a separate Continue child; on other platforms it sits
        // inside the top panel.
        continueBtn = Game.isDesktop ? transform.Find("Continue/ContinueBtn").gameObject.GetComponent<Button>() : topPanel.transform.Find("ContinueBtn").gameObject.GetComponent<Button>();
        continueBtn.GetComponentInChildren<Text>().text = Translation.GetText("continue");
        // The click goes through ShowAfterMatchAd, which chooses between showing an advert and
        // continuing.
        continueBtn.GetComponent<Button>().onClick.AddListener(() => { ShowAfterMatchAd(); });
        continueBtnDiabled = Game.isDesktop ? transform.Find("Continue/ContinueBtnDisabled").gameObject : topPanel.transform.Find("ContinueBtnDisabled").gameObject;
        continueBtnDiabled.GetComponentInChildren<Text>().text = Translation.GetText("continue");

        // For the current user's managed club, a MatchdayType other than 0 hides the active button
        // and shows the disabled copy.
        if (Game.instance.ManagedClub[Game.instance.g_currUser].MatchdayType != 0) 
        {
          continueBtn.gameObject.SetActive(false);
          continueBtnDiabled.SetActive(true);
        }
      }
      
      // Static labels are translated once here; DrawMatchReport only writes fixture values.
      topPanel.transform.Find("ScorePanel/pen/pentitle").gameObject.GetComponent<Text>().text = Translation.GetText("PenMarker");

      MatchStats.transform.Find("MatchFactscontents/Possession/Title").gameObject.GetComponent<Text>().text = Translation.GetText("possession");
      MatchStats.transform.Find("MatchFactscontents/shots/Title").gameObject.GetComponent<Text>().text = Translation.GetText("shots");
      MatchStats.transform.Find("MatchFactscontents/Shotsontarget/Title").gameObject.GetComponent<Text>().text = Translation.GetText("shots-on-target");
      MatchStats.transform.Find("MatchFactscontents/Corners/Title").gameObject.GetComponent<Text>().text = Translation.GetText("attr-corners");
      MatchStats.transform.Find("MatchFactscontents/AttendanceTitle").gameObject.GetComponent<Text>().text = Translation.GetText("attendance") + ":";

      HeaderTabs.transform.Find("MatchstatsTab/Text").gameObject.GetComponent<Text>().text = Translation.GetText("stats");
      HeaderTabs.transform.Find("HomeTeamTab/Text").gameObject.GetComponent<Text>().text = Translation.GetText("home");
      HeaderTabs.transform.Find("AwayTeamTab/Text").gameObject.GetComponent<Text>().text = Translation.GetText("away");

      MatchStats.transform.Find("goalkeepermanofthematch/Panel/Manofthematchtitle").gameObject.GetComponent<Text>().text = Translation.GetText("playerinfo-manofmatch");
      MatchStats.transform.Find("goalkeepermanofthematch/goals").gameObject.GetComponent<Text>().text = Translation.GetText("goals-conceded");
      MatchStats.transform.Find("goalkeepermanofthematch/rating").gameObject.GetComponent<Text>().text = Translation.GetText("Squad-Rating");

      MatchStats.transform.Find("Manofthematch/Panel/Manofthematchtitle").gameObject.GetComponent<Text>().text = Translation.GetText("playerinfo-manofmatch");
      MatchStats.transform.Find("Manofthematch/goals").gameObject.GetComponent<Text>().text = Translation.GetText("goals");
      MatchStats.transform.Find("Manofthematch/assists").gameObject.GetComponent<Text>().text = Translation.GetText("assists");
      MatchStats.transform.Find("Manofthematch/rating").gameObject.GetComponent<Text>().text = Translation.GetText("Squad-Rating");

      // Each tab button hides the other two panels itself. ShowMatchReportTab then sets all three
      // again from the tab id, so that call decides what is visible.
      HeaderTabs.transform.Find("MatchstatsTab").gameObject.GetComponent<Button>().onClick.AddListener(() =>
      {
        awayTeamStats.gameObject.SetActive(false);
        homeTeamStats.gameObject.SetActive(false);
        ShowMatchReportTab(MATCH_STATS_TAB);
      });

      HeaderTabs.transform.Find("HomeTeamTab").gameObject.GetComponent<Button>().onClick.AddListener(() =>
      {
        awayTeamStats.gameObject.SetActive(false);
        MatchStats.gameObject.SetActive(false);
        ShowMatchReportTab(HOME_STATS_TAB);
      });
      HeaderTabs.transform.Find("AwayTeamTab").gameObject.GetComponent<Button>().onClick.AddListener(() =>
      {
        MatchStats.gameObject.SetActive(false);
        homeTeamStats.gameObject.SetActive(false);
        ShowMatchReportTab(AWAY_STATS_TAB);
      });
    }
    /// <summary>
    /// Call after InitMatchReportScreen. FillFixtureData has to run first because every Draw step
    /// reads the homePlayers, awayPlayers, formation lists or matchEvents that it builds.
    /// </summary>
    public void DrawMatchReport(Fixture fix)
    {
      fixture = fix;
      FillFixtureData(fixture);
      DrawHomeTeam(fixture);
      DrawAwayTeam(fixture);
      DrawMatchFacts(fixture);
      DrawManOfMatch(fixture);
      DrawMatchStats(fixture);
      // Started on Game.instance, so the coroutine runs under that object rather than this screen,
      // and it waits until the end of the frame before placing markers.
      Game.instance.StartCoroutine(DrawTimeline(fixture));
      // Makes the facts block visible and the stats panel active, whatever tab was open before.
      ShowTab(MatchReportTabs.MatchStats);
      int match_stats = MATCH_STATS_TAB;
      ShowMatchReportTab(match_stats);
    }

    /// <summary>
    /// Reads the fixture field set by DrawMatchReport rather than its parameter; both hold the same
    /// fixture when called from there. clubid[0] is the home club throughout this class.
    /// </summary>
    void DrawHomeTeam(Fixture fixure)
    {
      // The logo file name comes from the club's data record. Helpers.GetClubImageUrl turns it
      // into the image address, and Game.instance.cachedClubImages is passed as the cache.
      string clublogoUrl = Game.instance.g_ClubData[fixture.clubid[0]].LogoFilename;
      GameObject homeTeamInfo = homeTeamStats.transform.Find("Team Info").gameObject;
      GameObject TimelineContainter = timelineContainer.transform.Find("Timeline").gameObject;

      // Index 0 is read without a check, so this throws if the fixture has no formation for the
      // home club.
      homeTeamInfo.transform.Find("Formation").gameObject.GetComponentInChildren<Text>().text = FormationData.GetName(homeFormations[0].formationid);
      homeTeamInfo.transform.Find("Panel/Title").gameObject.GetComponentInChildren<Text>().text = Club.GetName(fixture.clubid[0]);

      // The same logo is loaded into two images: the badge on the home tab and the home badge
      // beside the timeline.
      StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(clublogoUrl), clublogoUrl, homeTeamInfo.transform.Find("TeamBadge").gameObject.GetComponent<Image>(), Game.instance.cachedClubImages, "TELSANEX_club_image_cache", "https://images.example/images/logos/clubs/"));
      StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(clublogoUrl), clublogoUrl, TimelineContainter.transform.Find("HomeTeamBadge").gameObject.GetComponent<Image>(), Game.instance.cachedClubImages, "TELSANEX_club_image_cache", "https://images.example/images/logos/clubs/"));
      DrawLineup(homeTeamStats, MatchReportTeam.Home);

      homeTeamStats.transform.Find("Firstteamtable/Panel/Title").gameObject.GetComponent<Text>().text = Translation.GetText("Squad-LineUp");
      homeTeamStats.transform.Find("SubsTable/Panel/Title").gameObject.GetComponent<Text>().text = Translation.GetText("Squad-Substitutes");
    }

    /// <summary>
    /// Mirror of DrawHomeTeam for clubid[1], using awayFormations and the away badge beside the
    /// timeline.
    /// </summary>
    void DrawAwayTeam(Fixture fixture)
    {
      string clublogoUrl = Game.instance.g_ClubData[fixture.clubid[1]].LogoFilename;
      GameObject AwayTeamInfo = awayTeamStats.transform.Find("Team Info").gameObject;
	  GameObject TimelineContainter = timelineContainer.transform.Find("Timeline").gameObject;

      AwayTeamInfo.transform.Find("Formation").gameObject.GetComponentInChildren<Text>().text = FormationData.GetName(awayFormations[0].formationid);
      AwayTeamInfo.transform.Find("Panel/Title").gameObject.GetComponentInChildren<Text>().text = Club.GetName(fixture.clubid[1]);

      StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(clublogoUrl), clublogoUrl, AwayTeamInfo.transform.Find("TeamBadge").gameObject.GetComponent<Image>(), Game.instance.cachedClubImages, "TELSANEX_club_image_cache", "https://images.example/images/logos/clubs/"));
      StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(clublogoUrl), clublogoUrl, TimelineContainter.transform.Find("AwayTeamBadge").gameObject.GetComponent<Image>(), Game.instance.cachedClubImages, "TELSANEX_club_image_cache", "https://images.example/images/logos/clubs/"));
      DrawLineup(awayTeamStats, MatchReportTeam.Away);

      awayTeamStats.transform.Find("Firstteamtable/Panel/Title").gameObject.GetComponent<Text>().text = Translation.GetText("Squad-LineUp");
      awayTeamStats.transform.Find("SubsTable/Panel/Title").gameObject.GetComponent<Text>().text = Translation.GetText("Squad-Substitutes");
    }

    /// <summary>
    /// Fills 11 starter rows (Playerrow0 to Playerrow10) and 7 bench rows (Playerrow11 to
    /// Playerrow17) from the team's ID array. The array needs at least 18 entries, and each ID must
    /// be a key in the team dictionary, or indexing throws. Each icon or counter is shown when its
    /// count is above zero and explicitly hidden otherwise, so drawing another fixture into the
    /// same rows overwrites the earlier state.
    /// </summary>
    void DrawLineup(GameObject team, MatchReportTeam homeAway)
    {
      // The tm1 arrays belong to the home club and the tm2 arrays to the away club, matching
      // clubid[0] and clubid[1].
      int[] playerIDs = homeAway == MatchReportTeam.Home ? fixture.tm1_playerid : fixture.tm2_playerid;
      Dictionary<int, MatchReportPlayer> players = homeAway == MatchReportTeam.Home ? homePlayers : awayPlayers;
      GameObject startingTable = team.transform.Find("Firstteamtable").gameObject;
      GameObject subsTable = team.transform.Find("SubsTable").gameObject;
      GameObject playerRow;
      // The row index i is also the index into playerIDs, so the starters are positions 0 to 10 of
      // the array.
      int maxStarters = 11;
      int maxSubs = 7;
      for (int i = 0; i <maxStarters; i++)
      {
              // Rows are existing children found by name, not created here, so the table must
              // already contain every PlayerrowN it is asked for.
              playerRow = startingTable.transform.Find("Playerrow" + i).gameObject;
              int playerID = playerIDs[i];
              // These counts come from the per-player lists that FillFixtureData filled.
              int goalsScored = players[playerID].goals.Count;
              int assists = players[playerID].assists.Count;
              int yellowCards = players[playerID].yellow.Count;
              int redCard = players[playerID].red.Count;
              int injuries = players[playerID].injuries.Count;
              int subs = players[playerID].sub.Count;
              playerRow.transform.Find("Playername").GetComponent<Text>().text = Player.GetShortName(playerID);
              // playerID is declared inside the loop body, so each lambda captures its own row's
              // player.
              playerRow.transform.Find("Playername").GetComponent<Button>().onClick.AddListener(()=>
              {
                ModalController.Instance().ShowPlayerProfileModal(playerID);
              });
              if (goalsScored > 0)
              {
                playerRow.transform.Find("Goals").gameObject.SetActive(true);
                playerRow.transform.Find("Goals").GetComponentInChildren<Text>().text = goalsScored.ToString();
              }
              else
              {
                playerRow.transform.Find("Goals").gameObject.SetActive(false);

              }
              if (assists > 0)
              {
                playerRow.transform.Find("assists").gameObject.SetActive(true);
                playerRow.transform.Find("assists").GetComponentInChildren<Text>().text = assists.ToString();
              }
              else
              {
                playerRow.transform.Find("assists").gameObject.SetActive(false);
              }
              // A performance of 0 or less hides the rating star; otherwise the number is shown in
              // the colour getColourForText returns for it.
              if (players[playerID].performance > 0)
              {
                playerRow.transform.Find("RatingStar").gameObject.SetActive(true);
                playerRow.transform.Find("RatingStar/rating").gameObject.GetComponent<Text> ().text = players[playerID].performance.ToString();
                playerRow.transform.Find("RatingStar/rating").gameObject.GetComponent<Text> ().color = Game.instance.getColourForText (players[playerID].performance);
              }
              else
              {
                playerRow.transform.Find("RatingStar").gameObject.SetActive(false);
              }
              if (yellowCards > 0)
              {
                playerRow.transform.Find("yellowcard").gameObject.SetActive(true);
              }
              else
              {
                playerRow.transform.Find("yellowcard").gameObject.SetActive(false);
              }
              if (redCard > 0)
              {
                playerRow.transform.Find("Redcard").gameObject.SetActive(true);
              }
              else
              {
                playerRow.transform.Find("Redcard").gameObject.SetActive(false);
              }
              if (injuries > 0)
              {
                playerRow.transform.Find("Injuryicon").gameObject.SetActive(true);
              }
              else
              {
                playerRow.transform.Find("Injuryicon").gameObject.SetActive(false);
              }
              // Both sub times are hidden first, then turned on only by matching sub records.
              playerRow.transform.Find("Subtimeoff").gameObject.SetActive(false);
              playerRow.transform.Find("Subtimeon").gameObject.SetActive(false);
              // A sub record is stored on both players involved, so comparing playeroffid with
              // this player tells off from on. Example: a sub at 60 where this player went off
              // sets Subtimeoff to "60". A player brought on and later taken off shows both times.
              for (int j = 0; j < subs; j++)
              {
                if (players[playerID].sub[j].playeroffid == playerID)
                {
                  playerRow.transform.Find("Subtimeoff").GetComponentInChildren<Text>().text = players[playerID].sub[j].time.ToString();
                  playerRow.transform.Find("Subtimeoff").gameObject.SetActive(true);
                }
                else
                {
                  playerRow.transform.Find("Subtimeon").GetComponentInChildren<Text>().text = players[playerID].sub[j].time.ToString();
                  playerRow.transform.Find("Subtimeon").gameObject.SetActive(true);
                }
              }
        playerRow.SetActive(true);
      }

      // Same row logic for the bench, starting at index 11 of playerIDs and using SubsTable rows,
      // whose names continue the numbering from Playerrow11.
      for (int i = maxStarters; i < (maxStarters+maxSubs); i++)
      {
              playerRow = subsTable.transform.Find("Playerrow" + i).gameObject;
              int playerID = playerIDs[i];
              int goalsScored = players[playerID].goals.Count;
              int assists = players[playerID].assists.Count;
              int yellowCards = players[playerID].yellow.Count;
              int redCard = players[playerID].red.Count;
              int injuries = players[playerID].injuries.Count;
              int subs = players[playerID].sub.Count;
              playerRow.transform.Find("Playername").GetComponent<Text>().text = Player.GetShortName(playerID);
              playerRow.transform.Find("Playername").GetComponent<Button>().onClick.AddListener(()=>
              {
                ModalController.Instance().ShowPlayerProfileModal(playerID);
              });
              if (goalsScored > 0)
              {
                playerRow.transform.Find("Goals").gameObject.SetActive(true);
                playerRow.transform.Find("Goals").GetComponentInChildren<Text>().text = goalsScored.ToString();
              }
              else
              {
                playerRow.transform.Find("Goals").gameObject.SetActive(false);

              }
              if (assists > 0)
              {
                playerRow.transform.Find("assists").gameObject.SetActive(true);
                playerRow.transform.Find("assists").GetComponentInChildren<Text>().text = assists.ToString();
              }
              else
              {
                playerRow.transform.Find("assists").gameObject.SetActive(false);
              }
              if (players[playerID].performance > 0)
              {
                playerRow.transform.Find("RatingStar").gameObject.SetActive(true);
                playerRow.transform.Find("RatingStar/rating").gameObject.GetComponent<Text> ().text = players[playerID].performance.ToString();
                playerRow.transform.Find("RatingStar/rating").gameObject.GetComponent<Text> ().color = Game.instance.getColourForText (players[playerID].performance);
              }
              else
              {
                playerRow.transform.Find("RatingStar").gameObject.SetActive(false);
              }
              if (yellowCards > 0)
              {
                playerRow.transform.Find("yellowcard").gameObject.SetActive(true);
              }
              else
              {
                playerRow.transform.Find("yellowcard").gameObject.SetActive(false);
              }
              if (redCard > 0)
              {
                playerRow.transform.Find("Redcard").gameObject.SetActive(true);
              }
              else
              {
                playerRow.transform.Find("Redcard").gameObject.SetActive(false);
              }
              if (injuries > 0)
              {
                playerRow.transform.Find("Injuryicon").gameObject.SetActive(true);
              }
              else
              {
                playerRow.transform.Find("Injuryicon").gameObject.SetActive(false);
              }
              playerRow.transform.Find("Subtimeoff").gameObject.SetActive(false);
              playerRow.transform.Find("Subtimeon").gameObject.SetActive(false);
              for (int j = 0; j < subs; j++)
              {
                if (players[playerID].sub[j].playeroffid == playerID)
                {
                  playerRow.transform.Find("Subtimeoff").GetComponentInChildren<Text>().text = players[playerID].sub[j].time.ToString();
                  playerRow.transform.Find("Subtimeoff").gameObject.SetActive(true);
                }
                else
                {
                  playerRow.transform.Find("Subtimeon").GetComponentInChildren<Text>().text = players[playerID].sub[j].time.ToString();
                  playerRow.transform.Find("Subtimeon").gameObject.SetActive(true);
                }
              }
        playerRow.SetActive(true);
      }
    }
    void ClearLineup(GameObject team)
    {
      foreach (Transform child in team.transform.Find("Firstteamtable"))
      {
        Destroy(child.gameObject);
      }
    }

    /// <summary>
    /// Fills the score header: both logos, club names, full-time score, competition, date and
    /// stadium, plus the optional aggregate and penalty lines.
    /// </summary>
    void DrawMatchFacts(Fixture fixture)
    {
      string locale = Helpers.GetLocale();
      string homelogoUrl = Game.instance.g_ClubData[fixture.clubid[0]].LogoFilename;
      string awaylogoUrl = Game.instance.g_ClubData[fixture.clubid[1]].LogoFilename;

      StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(homelogoUrl), homelogoUrl, topPanel.transform.Find("HomeTeamImage/Image").gameObject.GetComponent<Image>(), Game.instance.cachedClubImages, "TELSANEX_club_image_cache", "https://images.example/images/logos/clubs/"));
      StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(awaylogoUrl), awaylogoUrl, topPanel.transform.Find("AwayTeamImage/Image").gameObject.GetComponent<Image>(), Game.instance.cachedClubImages, "TELSANEX_club_image_cache", "https://images.example/images/logos/clubs/"));

      topPanel.transform.Find("HomeTeam/teamname").gameObject.GetComponent<Text>().text = Club.GetName(fixture.clubid[0]);
      topPanel.transform.Find("AwayTeam/teamname").gameObject.GetComponent<Text>().text = Club.GetName(fixture.clubid[1]);

      // score[0] is the home side and score[1] the away side throughout.
      topPanel.transform.Find("ScorePanel/hometeamscore").gameObject.GetComponent<Text>().text = fixture.score[0].ToString();
      topPanel.transform.Find("ScorePanel/awayteamscore").gameObject.GetComponent<Text>().text = fixture.score[1].ToString();

      GameObject matchDetails = MatchStats.transform.Find("Competition").gameObject;
      matchDetails.transform.Find("Comp").GetComponent<Text>().text = Helpers.getCompetitionName(fixture.competitiontype, fixture.competitionid, fixture.countryid);
      matchDetails.transform.Find("Date").GetComponent<Text>().text = Helpers.FormatShortDateForVersion(fixture.Time);
      matchDetails.transform.Find("Stadium").GetComponent<Text>().text = StadiumData.GetName(fixture.stadiumid);

      // The aggregate line is shown only for a continental fixture that EngineQuick reports as a
      // second leg; it is hidden in every other case.
      if(fixture.competitiontype == Constants.COMPETITION_TYPE_CONTINENTAL){
          EngineQuick.ContinentalSecondLegDetails legDetails = EngineQuick.IsContinentalSecondLeg (fixture);

          if (legDetails.isSecondLeg) {
              topPanel.transform.Find("ScorePanel/agg").gameObject.SetActive(true);
              // Home and away are swapped between legs, so this match's home side gets the first
              // leg's away score. Example: first leg 2-1 and this leg 1-0 give (1+1) - (2+0),
              // shown as "(2 - 2)".
              topPanel.transform.Find("ScorePanel/agg/aggregatescore").gameObject.GetComponent<Text>().text = "(" + (legDetails.firstLegFix.score [1] + fixture.score [0]) + " - " + (legDetails.firstLegFix.score [0] + fixture.score [1]) + ")";
          } else {
              topPanel.transform.Find("ScorePanel/agg").gameObject.SetActive(false);
          }
      }else{
          topPanel.transform.Find("ScorePanel/agg").gameObject.SetActive(false);
      }

      // The penalty score shows only when both entries are zero or more; a negative value on
      // either side hides it.
      if (fixture.pen[0] >= 0 && fixture.pen[1] >= 0)
      {
        
        topPanel.transform.Find("ScorePanel/pen").gameObject.SetActive(true);
        topPanel.transform.Find("ScorePanel/pen/penscore").gameObject.GetComponent<Text>().text = "(" + fixture.pen[0] + " - " + fixture.pen[1] + ")";
      }
      else
      {       
        topPanel.transform.Find("ScorePanel/pen").gameObject.SetActive(false);
      }

    }
    /// <summary>
    /// Fills both man of the match panels but shows only one: the goalkeeper panel when the
    /// player's position is GoalKeeper, otherwise the outfield panel.
    /// </summary>
    void DrawManOfMatch(Fixture fixture)
    {
      int playerID = fixture.manofmatch;
      GameObject InfoPanel;
      bool motMisGK = Player.GetPosition(playerID) == (int) PlayerPosition.GoalKeeper;
      // The side is found from homePlayers; any other ID is looked up in awayPlayers, which throws
      // if the player is in neither.
      MatchReportTeam homeAway = homePlayers.ContainsKey(playerID) ? MatchReportTeam.Home : MatchReportTeam.Away;
      MatchReportPlayer MotMPlayer = homeAway == MatchReportTeam.Home ? homePlayers[playerID] : awayPlayers[playerID];

      if (motMisGK == true) 
      {

          InfoPanel = MatchStats.transform.Find ("goalkeepermanofthematch").gameObject; //goalkeper
          InfoPanel = MatchStats.transform.Find ("Manofthematch/Panel").gameObject;



          // The goalkeeper and outfield panels are exclusive: one is activated and the other
          // hidden.
          MatchStats.transform.Find ("goalkeepermanofthematch").gameObject.SetActive (true); //img goalkeper
          MatchStats.transform.Find ("Manofthematch").gameObject.SetActive (false); //img no goalkeper

      } 
      else 
      {
          InfoPanel = MatchStats.transform.Find ("Manofthematch").gameObject;

          MatchStats.transform.Find ("goalkeepermanofthematch").gameObject.SetActive (false);//img goalkeper
          MatchStats.transform.Find ("Manofthematch").gameObject.SetActive (true); //img no goalkeper

      }

      // Name, rating and profile click are written to both panels, whichever one is visible.
      GameObject Motm = MatchStats.transform.Find ("Manofthematch").gameObject;
      GameObject MotmGk = MatchStats.transform.Find ("goalkeepermanofthematch").gameObject;

      Motm.transform.Find ("Playernamemotm").GetComponent<Text> ().text = Player.GetName (playerID, false);
      Motm.transform.Find ("ratingnumber").GetComponent<Text> ().text = MotMPlayer.performance.ToString ();
      MotmGk.transform.Find ("Playernamemotm").GetComponent<Text> ().text = Player.GetName (playerID, false);
      MotmGk.transform.Find ("ratingnumber").GetComponent<Text> ().text = MotMPlayer.performance.ToString ();

      Motm.transform.Find ("Playernamemotm").GetComponent<Button> ().onClick.AddListener (() => 
      {
        ModalController.Instance ().ShowPlayerProfileModal (playerID);
      });

      MotmGk.transform.Find ("Playernamemotm").GetComponent<Button> ().onClick.AddListener (() => 
      {
        ModalController.Instance ().ShowPlayerProfileModal (playerID);
      });

      // An empty PhotoFileName leaves the image as it was; otherwise the photo is loaded into the
      // outfield panel.
      string motmphotoUrl = Game.instance.g_PlayerData[playerID].PhotoFileName;

      if (motmphotoUrl.Length == 0) {
      }
      else {
        StartCoroutine(Game.instance.LoadImage(Helpers.GetPlayerImageUrl(motmphotoUrl), motmphotoUrl, Motm.transform.Find("MomImagePanel/motmplayerimage").gameObject.GetComponent<Image>(), Game.instance.cachedPlayerImages, "TELSANEX_player_image_cache", "https://cdn.example/images/player/"));
      }

      // The goalkeeper panel photo is loaded only when the player is a goalkeeper, using the same
      // file name.
      string gkPhotoUrl = Game.instance.g_PlayerData[playerID].PhotoFileName;

      if (motMisGK == true) 
      {
        if (gkPhotoUrl.Length == 0) 
        {
        }
        else 
        {
          StartCoroutine (Game.instance.LoadImage (Helpers.GetPlayerImageUrl (motmphotoUrl), motmphotoUrl, MotmGk.transform.Find("MomImagePanel/motmplayerimage").gameObject.GetComponent<Image> (), Game.instance.cachedPlayerImages, "TELSANEX_player_image_cache", "https://cdn.example/images/player/"));
        }
      }

      // A goalkeeper's panel shows goals conceded, which is the other side's score: a home keeper
      // in a 2-1 match shows 1. Outfield players show their own goal and assist counts instead.
      if (motMisGK == true) 
      {
        if (homeAway == MatchReportTeam.Home) 
        {
          MotmGk.transform.Find("numberofgoals").GetComponent<Text>().text = fixture.score[1].ToString();


        } 

        else 
        {
          MotmGk.transform.Find("numberofgoals").GetComponent<Text>().text = fixture.score[0].ToString();


        }

      } 
      else 
      {
        Motm.transform.Find("numberofgoals").GetComponent<Text>().text = MotMPlayer.goals.Count.ToString();
        Motm.transform.Find("numberofassists").GetComponent<Text>().text = MotMPlayer.assists.Count.ToString();
      }
    }
    /// <summary>
    /// Draws the match facts: possession, shots, shots on target and corners as paired home and
    /// away bars in team colours, then card counters, stadium and attendance.
    /// </summary>
    void DrawMatchStats(Fixture fixture)
    {
      GameObject MatchFactsContents = MatchStats.transform.Find("MatchFactscontents").gameObject;
      GameObject MatchDetails = MatchStats.transform.Find("Competition").gameObject;
      MatchFactsContents.transform.Find("Panel/Manofthematchtitle").gameObject.GetComponent<Text>().text = Translation.GetText("match-stats");
      MatchDetails.transform.Find("Panel/Title").gameObject.GetComponent<Text>().text = Translation.GetText("match-details");
      Club homeClub = Game.instance.g_ClubData[fixture.clubid[0]]; //Home club
      Club awayClub = Game.instance.g_ClubData[fixture.clubid[1]]; //Away club
      // The helper is given the home club's home colours and both kits of the away club. The bars
      // then use its homeColour1 and awayColour1.
      FixtureKitHelper Kit = new FixtureKitHelper();
      Kit.SetFixtureKits(homeClub.HomeColour1, homeClub.HomeColour2, awayClub.HomeColour1, awayClub.HomeColour2, awayClub.AwayColour1, awayClub.AwayColour2);

      float combined, homebarwidth, awaybarwidth, containerWidth, containerHeight;
      // Minimum width for the smaller bar; the larger bar gives up the difference, so the pair
      // still fills the container.
      int MIN_SIZE = 80;
      combined = 0;

      // Every stat row is sized from the possession bar's rect, so all bars are assumed to share
      // its width and height.
      containerWidth = MatchFactsContents.transform.Find("Possession/PercentageBar").GetComponent<RectTransform>().rect.width;
      containerHeight = MatchFactsContents.transform.Find("Possession/PercentageBar").GetComponent<RectTransform>().rect.height;

      // Possession
      homebarwidth = fixture.possession[0] / 100f * containerWidth;
      awaybarwidth = fixture.possession[1] / 100f * containerWidth;

      // Only one side is clamped. Example: width 400 at 15% and 85% gives 60 and 340, which become
      // 80 and 320, keeping the total at 400. If both are below 80, only the home bar is raised.
      if (homebarwidth < MIN_SIZE)
      {
          awaybarwidth -= (MIN_SIZE - homebarwidth);
          homebarwidth = MIN_SIZE;
      }
      else if (awaybarwidth < MIN_SIZE)
      {
          homebarwidth -= (MIN_SIZE - awaybarwidth);
          awaybarwidth = MIN_SIZE;
      }

      // Set element colours to team colours
      MatchFactsContents.transform.Find("Possession/PercentageBar/Home").GetComponent<Image>().color = Kit.homeColour1;
      MatchFactsContents.transform.Find("Possession/PercentageBar/Away").GetComponent<Image>().color = Kit.awayColour1;

      // Widths come from the clamped values above; height is kept equal to the container's.
      MatchFactsContents.transform.Find("Possession/PercentageBar/Home").GetComponent<RectTransform>().sizeDelta = new Vector2(homebarwidth, containerHeight);
      MatchFactsContents.transform.Find("Possession/HomeText").GetComponent<Text>().text = fixture.possession[0] + "%";
      MatchFactsContents.transform.Find("Possession/PercentageBar/Away").GetComponent<RectTransform>().sizeDelta = new Vector2(awaybarwidth, containerHeight);
      MatchFactsContents.transform.Find("Possession/AwayText").GetComponent<Text>().text = fixture.possession[1] + "%";


      // Shots ect
      byte[] homeStats = { fixture.shotsongoal[0], fixture.shotsontarget[0], fixture.corners[0] };
      byte[] awayStats = { fixture.shotsongoal[1], fixture.shotsontarget[1], fixture.corners[1] };
      Transform[] gameobjects = { MatchFactsContents.transform.Find("shots"), MatchFactsContents.transform.Find("Shotsontarget"), MatchFactsContents.transform.Find("Corners") };

      for (int i = 0; i < homeStats.Length; i++)
      {
          float hs = homeStats[i];
          float aS = awayStats[i];
          combined = hs + aS;

          // Each row is sized by its share of the combined count. Example: 3 shots to 1 in width
          // 400 gives 300 and 100, with no clamp needed.
          if (combined > 0)
          {
              homebarwidth = hs / combined * containerWidth;
              awaybarwidth = aS / combined * containerWidth;

              if (homebarwidth < MIN_SIZE)
              {
                  awaybarwidth -= (MIN_SIZE - homebarwidth);
                  homebarwidth = MIN_SIZE;
              }
              else if (awaybarwidth < MIN_SIZE)
              {
                  homebarwidth -= (MIN_SIZE - awaybarwidth);
                  awaybarwidth = MIN_SIZE;
              }
          }
          else
          {
              // With no events for either side the bars split evenly, which also avoids dividing
              // by zero.
              homebarwidth = containerWidth / 2;
              awaybarwidth = containerWidth / 2;
          }

          // Set element colours to team colours
          gameobjects[i].Find("PercentageBar/Home").GetComponent<Image>().color = Kit.homeColour1;
          gameobjects[i].Find("PercentageBar/Away").GetComponent<Image>().color = Kit.awayColour1;

          gameobjects[i].Find("PercentageBar/Home").GetComponent<RectTransform>().sizeDelta = new Vector2(homebarwidth, containerHeight);
          gameobjects[i].Find("HomeText").GetComponent<Text>().text = hs.ToString();
          gameobjects[i].Find("PercentageBar/Away").GetComponent<RectTransform>().sizeDelta = new Vector2(awaybarwidth, containerHeight);
          gameobjects[i].Find("AwayText").GetComponent<Text>().text = aS.ToString();
      }

      //cards
      int hometeamyellowcardnumber = 0;
      int awayteamyellowcardnumber = 0;
      int hometeamredcardnumber = 0;
      int awayteamredcardnumber = 0;

      // Cards are assigned to a side by homePlayers membership; a card for any other ID counts as
      // away.
      for (int i = 0; i < fixture.yellow.Count; i++)
      {
        if(homePlayers.ContainsKey(fixture.yellow[i].playerid))
        {
          hometeamyellowcardnumber++;
        }
        else
        {
          awayteamyellowcardnumber++;
        }
      }

      for (int j = 0; j < fixture.red.Count; j++)
      {
        if(homePlayers.ContainsKey(fixture.red[j].playerid))
        {
          hometeamredcardnumber++;
        }
        else
        {
          awayteamredcardnumber++;
        }
      }

      // Each card counter is shown only when its count is above zero.
      if (hometeamyellowcardnumber > 0)
      {
        MatchFactsContents.transform.Find("hometeamyellowcards").gameObject.SetActive(true);
        MatchFactsContents.transform.Find("hometeamyellowcards").GetComponentInChildren<Text>().text = hometeamyellowcardnumber.ToString();
      }
      else
      {
        MatchFactsContents.transform.Find("hometeamyellowcards").gameObject.SetActive(false);
      }
      if (awayteamyellowcardnumber > 0)
      {
        MatchFactsContents.transform.Find("awayteamyellowcards").gameObject.SetActive(true);
        MatchFactsContents.transform.Find("awayteamyellowcards").GetComponentInChildren<Text>().text = awayteamyellowcardnumber.ToString();
      }
      else
      {
        MatchFactsContents.transform.Find("awayteamyellowcards").gameObject.SetActive(false);
      }


      if (hometeamredcardnumber > 0)
      {
        MatchFactsContents.transform.Find("hometeamredcards").gameObject.SetActive(true);
        MatchFactsContents.transform.Find("hometeamredcards").GetComponentInChildren<Text>().text = hometeamredcardnumber.ToString();
      }
      else
      {
        MatchFactsContents.transform.Find("hometeamredcards").gameObject.SetActive(false);
      }
      if (awayteamredcardnumber > 0)
      {
        MatchFactsContents.transform.Find("awayteamredcards").gameObject.SetActive(true);
        MatchFactsContents.transform.Find("awayteamredcards").GetComponentInChildren<Text>().text = awayteamredcardnumber.ToString();
      }
      else
      {
        MatchFactsContents.transform.Find("awayteamredcards").gameObject.SetActive(false);
      }

      GameObject MatchfactsContent = MatchStats.transform.Find("MatchFactscontents").gameObject;
      MatchDetails.transform.Find("Stadium").gameObject.GetComponent<Text>().text = StadiumData.GetName(fixture.stadiumid);
      // The "#,###0" format groups thousands with the current culture's separator, so 12345
      // appears as 12,345 in English cultures, and 0 still shows as 0.
      MatchfactsContent.transform.Find("Attendance").gameObject.GetComponent<Text>().text = string.Format("{0:#,###0}", fixture.attendance);
    }
    
    /// <summary>
    /// Coroutine that places one marker per event along the timeline, scaled across 90 minutes, or
    /// 120 for extra time.
    /// </summary>
    IEnumerator DrawTimeline(Fixture fixture)
    {
      // Yields until the end of the frame before any RectTransform width is read below.
      yield return new WaitForEndOfFrame();
      GameObject homeTeamEvents = timelineContainer.transform.Find("Timeline/HomeTeamEvents").gameObject;
      GameObject awayTeamEvents = timelineContainer.transform.Find("Timeline/AwayTeamEvents").gameObject;
      GameObject HomeHelperIncident = homeTeamEvents.transform.Find("HelperIncedent").gameObject;
      GameObject AwayHelperIncident = awayTeamEvents.transform.Find("HelperIncedent").gameObject;

      // Abbreviated text for china (CH-2667)
      timelineContainer.transform.Find("Timeline/KO").GetComponent<Text>().text = Game.instance.IsChinaBuild ? Translation.GetText("mrbar-ko") : Translation.GetText("kick-off-abbr");
      timelineContainer.transform.Find("Timeline/HT").GetComponent<Text>().text = Game.instance.IsChinaBuild ? Translation.GetText("mrbar-ht") : Translation.GetText("half-time-abbr");
      timelineContainer.transform.Find("Timeline/FT").GetComponent<Text>().text = Game.instance.IsChinaBuild ? Translation.GetText("mrbar-ft") : Translation.GetText("full-time-abbr");

      // Extra time is considered only for continental and cup fixtures, and only when some event
      // falls after minute 90; the scale then becomes 120 minutes.
      bool isExtraTime = false;

      float matchLength = 90f;
      if (fixture.competitiontype == Constants.COMPETITION_TYPE_CONTINENTAL || fixture.competitiontype == Constants.COMPETITION_TYPE_CUP)
      { 
        for (int i = 0; i < matchEvents.Count; i++)
        {
          int eventMinute = matchEvents[i][0];

          if (eventMinute > 90)
          {
            isExtraTime = true;
            break;
          }
        }
      }

      if (isExtraTime) {
        matchLength = 120f;
      }

      // matchEvents is sorted latest first, but each marker's position comes from its own minute,
      // so drawing order does not change placement.
      for (int i = 0; i < matchEvents.Count; i++)
      {
        int eventMinute = matchEvents[i][0];
        int eventType = matchEvents[i][1];
        int eventDetail = matchEvents[i][2];
        bool isHomeEvent = false;
        int player1 = 0;
        // Assist entries hit default and are skipped, so the timeline shows goals, injuries, cards
        // and subs only.
        switch (eventType)
        {

          case (int)MatchEventType.Goal:
            player1 = fixture.goal[eventDetail].playerid;
            break;
          case (int)MatchEventType.Injury:
            player1 = fixture.injury[eventDetail].playerid;
            break;
          case (int)MatchEventType.YellowCard:
            player1 = fixture.yellow[eventDetail].playerid;
            break;
          case (int)MatchEventType.RedCard:
            player1 = fixture.red[eventDetail].playerid;
            break;
          case (int)MatchEventType.Sub:
            // A sub is placed on the side of the player coming on and labelled with that player's
            // name.
            player1 = fixture.sub[eventDetail].playeronid;
            break;
          default:
            continue;
        }

        // The side is found from homePlayers; players not in it go on the away row.
        MatchReportTeam homeAway = homePlayers.ContainsKey(player1) ? MatchReportTeam.Home : MatchReportTeam.Away;
        isHomeEvent = homeAway == MatchReportTeam.Home;
        GameObject helperInceident = (isHomeEvent) ? HomeHelperIncident : AwayHelperIncident;
        GameObject teamEvents = (isHomeEvent) ? homeTeamEvents : awayTeamEvents;

        GameObject matchEventTemp;
        switch (eventType)
        {

          case (int)MatchEventType.Injury:
          // Each marker is a copy of the side's HelperIncedent template, parented to the same
          // events row with its local position kept.
          matchEventTemp = GameObject.Instantiate<GameObject>(helperInceident, teamEvents.transform, false);
          matchEventTemp.transform.GetComponent<Image>().sprite = injuryIcon;
            break;
          case (int)MatchEventType.YellowCard:
          matchEventTemp = GameObject.Instantiate<GameObject>(helperInceident, teamEvents.transform, false);
          matchEventTemp.transform.GetComponent<Image>().sprite = yellowCardIcon;
            break;
          case (int)MatchEventType.RedCard:
          matchEventTemp = GameObject.Instantiate<GameObject>(helperInceident, teamEvents.transform, false);
          matchEventTemp.transform.GetComponent<Image>().sprite = redCardIcon;
            break;
          case (int)MatchEventType.Sub:
          matchEventTemp = GameObject.Instantiate<GameObject>(helperInceident, teamEvents.transform, false);
          matchEventTemp.transform.GetComponent<Image>().sprite = subIcon;
            break;
          case (int)MatchEventType.Goal:
          // Goal shares this branch with default; types not listed in the first switch never reach
          // it.
          default:
          matchEventTemp = GameObject.Instantiate<GameObject>(helperInceident, teamEvents.transform, false);
          matchEventTemp.transform.GetComponent<Image>().sprite = goalIcon;
            break;
        }
        // The marker shows the raw event minute, including minutes above 90.
        matchEventTemp.transform.Find("IncedentTime").GetComponent<Text>().text = eventMinute.ToString();
        matchEventTemp.SetActive(true);

        float width = teamEvents.GetComponent<RectTransform>().rect.width;
        Vector3 pos1 = matchEventTemp.GetComponent<RectTransform>().localPosition;
        // Maps minute 0 to the left edge and matchLength to the right, measured from the row's
        // centre. Example: width 600 over 90 minutes puts minute 45 at 300 - 300 = 0 and minute 90
        // at 300.
        float x1pos = (width / matchLength) * eventMinute - (width / 2);
        matchEventTemp.GetComponent<RectTransform>().localPosition = new Vector3(x1pos, pos1.y, pos1.z);

        GameObject eventDetails = matchEventTemp.transform.Find("EventDetail").gameObject;
        eventDetails.transform.Find("NAME").GetComponent<Text>().text = Player.GetName(player1, false);
        // Clicking a marker closes every other open popup, toggles its own, and records it in
        // activePlayers if it ends up open.
        matchEventTemp.transform.GetComponent<Button>().onClick.AddListener(() =>
        {
          foreach (GameObject playerDetails in activePlayers)
          {
            if (playerDetails != eventDetails)
            {
              playerDetails.SetActive(false);
            }
          }
          activePlayers.Clear();
          // The toggle reads activeSelf, the popup's own flag, so a second click on the same
          // marker closes it again.
          eventDetails.gameObject.SetActive(!eventDetails.activeSelf);
          if (eventDetails.activeSelf)
          {
            activePlayers.Add(eventDetails);
          }
          
            // The profile link on the detail name is added each time the marker is clicked.
            eventDetails.transform.Find("NAME").GetComponent<Button>().onClick.AddListener(() =>
            {
              ModalController.Instance().ShowPlayerProfileModal(player1);
            });
        });
        // On desktop, hovering over the marker shows its detail and leaving hides it, alongside
        // the click toggle.
        if (Game.isDesktop)
        {
          EventTrigger.Entry PointerEnter = new EventTrigger.Entry();
          PointerEnter.eventID = EventTriggerType.PointerEnter;
          PointerEnter.callback.AddListener((eventData) => { eventDetails.gameObject.SetActive(true); });
          EventTrigger.Entry PointerExit = new EventTrigger.Entry();
          PointerExit.eventID = EventTriggerType.PointerExit;
          PointerExit.callback.AddListener((eventData) => { eventDetails.gameObject.SetActive(false); });

          Button tempBtn = matchEventTemp.transform.GetComponent<Button>();
          // Both entries go into EventTrigger components added to the marker itself.
          matchEventTemp.AddComponent<EventTrigger>().triggers.Add(PointerEnter);
          matchEventTemp.AddComponent<EventTrigger>().triggers.Add(PointerExit);
        }
        // On other platforms, clicking any header tab closes this marker's popup, so switching
        // tabs also closes it.
        if (!Game.isDesktop)
        {
          
          GameObject HomeTeamTabBtn = HeaderTabs.transform.Find("HomeTeamTab").gameObject;
            HomeTeamTabBtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                eventDetails.gameObject.SetActive(false);
            });
          GameObject AwayTeamTabBtn = HeaderTabs.transform.Find("AwayTeamTab").gameObject;
            AwayTeamTabBtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                eventDetails.gameObject.SetActive(false);
            });
          GameObject MatchTabsBtn = HeaderTabs.transform.Find("MatchstatsTab").gameObject;
            MatchTabsBtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                eventDetails.gameObject.SetActive(false);
            });
          // The entry named PointerClick is registered for PointerEnter, so the popup also closes
          // when the pointer enters a tab.
          EventTrigger.Entry PointerClick = new EventTrigger.Entry();
          PointerClick.eventID = EventTriggerType.PointerEnter;
          PointerClick.callback.AddListener((eventData) => { eventDetails.gameObject.SetActive(false); });

          HomeTeamTabBtn.AddComponent<EventTrigger>().triggers.Add(PointerClick);
          AwayTeamTabBtn.AddComponent<EventTrigger>().triggers.Add(PointerClick);
          MatchTabsBtn.AddComponent<EventTrigger>().triggers.Add(PointerClick);
        }
      }

      // In extra time the half-time label moves to 45 of 120 minutes and the ET label appears at
      // 90. With width 600 they sit at -75 and 150.
      if (isExtraTime) {
         GameObject ETimer = timelineContainer.transform.Find("Timeline/ET").gameObject;
         GameObject HTimer = timelineContainer.transform.Find("Timeline/HT").gameObject;

         float width = timelineContainer.transform.Find("Timeline").GetComponent<RectTransform>().rect.width;
         Vector3 pos1 = HTimer.GetComponent<RectTransform>().localPosition;
         float x1pos = (width / matchLength) * 45 - (width / 2);
         HTimer.GetComponent<RectTransform>().localPosition = new Vector3(x1pos, pos1.y, pos1.z);

         pos1 = ETimer.GetComponent<RectTransform>().localPosition;
         x1pos = (width / matchLength) * 90 - (width / 2);
         ETimer.GetComponent<RectTransform>().localPosition = new Vector3(x1pos, pos1.y, pos1.z);

        ETimer.SetActive (true);
      }


      // This final yield ends the coroutine one frame later; all drawing is already done.
      yield return null;
    }

    void DrawMatchEvents(Fixture fixture)
    {
      int playerID = 0;
      int playerAssistID = 0;
      for (int i = 0; i < matchEvents.Count; i++)
      {
        int eventMinute = matchEvents[i][0];
        int eventType = matchEvents[i][1];
        int eventDetail = matchEvents[i][2];
        bool isHomeEvent = false;
        switch (eventType)
        {
          case (int)MatchEventType.Goal:
            playerID = fixture.goal[eventDetail].playerid;
            break;
          case (int)MatchEventType.Assist:
            playerAssistID = fixture.assist[eventDetail].playerid;
            continue;
          case (int)MatchEventType.Injury:
            playerID = fixture.injury[eventDetail].playerid;
            break;
          case (int)MatchEventType.YellowCard:
            playerID = fixture.yellow[eventDetail].playerid;
            break;
          case (int)MatchEventType.RedCard:
            playerID = fixture.red[eventDetail].playerid;
            break;
          case (int)MatchEventType.Sub:
            playerID = fixture.sub[eventDetail].playeronid;
            playerAssistID = fixture.sub[eventDetail].playeroffid;
            break;
          default:
            continue;
        }

        MatchReportTeam homeAway = homePlayers.ContainsKey(playerID) ? MatchReportTeam.Home : MatchReportTeam.Away;
        isHomeEvent = homeAway == MatchReportTeam.Home;
        GameObject matchEvent;
        switch (eventType)
        {

          case (int)MatchEventType.Goal: 
          case (int)MatchEventType.Assist:
          default:
            //extra row for assists
            if(playerAssistID > 0)
            {
              matchEvent = GameObject.Instantiate<GameObject>(isHomeEvent ? homeGoalRow : awayGoalRow, matchEventsContainer.transform, false);
              matchEvent.transform.GetChild(0).Find("Image2").GetComponent<Image>().sprite = assistIcon;
              matchEvent.transform.GetChild(0).Find("Player2").GetComponent<Text>().text = Player.GetName(playerAssistID, false);
            }
            else
            {
              matchEvent = GameObject.Instantiate<GameObject>(isHomeEvent ? homeEventRow : awayEventRow, matchEventsContainer.transform, false);
            }
            matchEvent.transform.GetChild(0).Find("Image1").GetComponent<Image>().sprite = goalIcon;
            matchEvent.transform.GetChild(0).Find("Player1").GetComponent<Text>().text = Player.GetName(playerID, false);
            break;
          case (int)MatchEventType.Injury:
            matchEvent = GameObject.Instantiate<GameObject>(isHomeEvent ? homeEventRow : awayEventRow, matchEventsContainer.transform, false);
            matchEvent.transform.GetChild(0).Find("Image1").GetComponent<Image>().sprite = injuryIcon;
            matchEvent.transform.GetChild(0).Find("Player1").GetComponent<Text>().text = Player.GetName(playerID, false);
            break;
          case (int)MatchEventType.YellowCard:
            matchEvent = GameObject.Instantiate<GameObject>(isHomeEvent ? homeEventRow : awayEventRow, matchEventsContainer.transform, false);
            matchEvent.transform.GetChild(0).Find("Image1").GetComponent<Image>().sprite = yellowCardIcon;
            matchEvent.transform.GetChild(0).Find("Player1").GetComponent<Text>().text = Player.GetName(playerID, false);
            break;
          case (int)MatchEventType.RedCard:
            matchEvent = GameObject.Instantiate<GameObject>(isHomeEvent ? homeEventRow : awayEventRow, matchEventsContainer.transform, false);
            matchEvent.transform.GetChild(0).Find("Image1").GetComponent<Image>().sprite = redCardIcon;
            matchEvent.transform.GetChild(0).Find("Player1").GetComponent<Text>().text = Player.GetName(playerID, false);
            break;
          case (int)MatchEventType.Sub:
            matchEvent = GameObject.Instantiate<GameObject>(isHomeEvent ? homeSubRow : awaySubRow, matchEventsContainer.transform, false);
            matchEvent.transform.GetChild(0).Find("Player1").GetComponent<Text>().text = Player.GetName(playerID, false);
            matchEvent.transform.GetChild(0).Find("Player2").GetComponent<Text>().text = Player.GetName(playerAssistID, false);
            break;
        }
        matchEvent.transform.GetChild(0).Find("Time").GetComponent<Text>().text = eventMinute.ToString();
        matchEvent.SetActive(true);
        if (eventType == (int)MatchEventType.Goal)
        {
          playerAssistID = 0;
        }
      }
    }
    /// <summary>
    /// Shows the match facts block for MatchStats and hides it for any other tab.
    /// </summary>
    void ShowTab(MatchReportTabs tab)
    {
      if (tab == MatchReportTabs.MatchStats)
      {
        MatchStats.transform.Find("MatchFactscontents").gameObject.SetActive(true);

      }
      else
      {
        MatchStats.transform.Find("MatchFactscontents").gameObject.SetActive(false);

      }
    }

    /// <summary>
    /// Rebuilds every per-fixture structure from scratch, so a second DrawMatchReport with another
    /// fixture replaces the earlier data.
    /// </summary>
    void FillFixtureData(Fixture fixture)
    {
      homePlayers = new Dictionary<int, MatchReportPlayer>();
      awayPlayers = new Dictionary<int, MatchReportPlayer>();
      homeFormations = new List<Formation>();
      awayFormations = new List<Formation>();
      matchEvents = new List<int[]>();
      homeClubID = fixture.clubid[0];
      awayClubID = fixture.clubid[1];

      // Formations not tagged with the home club ID go to the away list.
      for (int i = 0; i < fixture.formation.Length; i++)
      {
        if (fixture.formation[i].clubid == homeClubID)
        {
          homeFormations.Add(fixture.formation[i]);
        }
        else
        {
          awayFormations.Add(fixture.formation[i]);
        }
      }

      // Walks the team 1 arrays by their length and reads team 2 at the same index, so every team
      // 2 array must be at least that long. A repeated ID overwrites the earlier record.
      for (int i = 0; i < fixture.tm1_playerid.Length; i++)
      {
        int homePlayerID = fixture.tm1_playerid[i];
        int homePlayerPerformance = fixture.tm1_performance[i];
        int homePlayerTimeStarted = fixture.tm1_timestarted[i];
        int homePlayerTimeFinished = fixture.tm1_timefinished[i];

        int awayPlayerID = fixture.tm2_playerid[i];
        int awayPlayerPerformance = fixture.tm2_performance[i];
        int awayPlayerTimeStarted = fixture.tm2_timestarted[i];;
        int awayPlayerTimeFinished = fixture.tm2_timefinished[i];;
        
        
        // Performance, start and finish times come from the arrays at the same index as the ID.
        homePlayers[homePlayerID] = new MatchReportPlayer {
         playerID = homePlayerID,
         performance = homePlayerPerformance,
         timeStarted = homePlayerTimeStarted,
         timeFinished = homePlayerTimeFinished
        };
        awayPlayers[awayPlayerID] = new MatchReportPlayer {
         playerID = awayPlayerID,
         performance = awayPlayerPerformance,
         timeStarted = awayPlayerTimeStarted,
         timeFinished = awayPlayerTimeFinished
        };
      }

      // Each event list adds an entry to matchEvents and attaches the record to its player. An ID
      // not in homePlayers must be in awayPlayers, or the lookup throws.
      for (int i = 0; i < fixture.goal.Count; i++)
      {
        matchEvents.Add(new int[]{fixture.goal[i].time, (int) MatchEventType.Goal, i});
        int playerID = fixture.goal[i].playerid;
        if (homePlayers.ContainsKey(playerID))
        {
          homePlayers[playerID].goals.Add(fixture.goal[i]);
        }
        else
        {
          awayPlayers[playerID].goals.Add(fixture.goal[i]);
        }
      }

      for (int i = 0; i < fixture.assist.Count; i++)
      {
        matchEvents.Add(new int[]{fixture.assist[i].time, (int) MatchEventType.Assist, i});
        int playerID = fixture.assist[i].playerid;
        if (homePlayers.ContainsKey(playerID))
        {
          homePlayers[playerID].assists.Add(fixture.assist[i]);
        }
        else
        {
          awayPlayers[playerID].assists.Add(fixture.assist[i]);
        }
      }

      for (int i = 0; i < fixture.injury.Count; i++)
      {
        matchEvents.Add(new int[]{fixture.injury[i].time, (int) MatchEventType.Injury, i});
        int playerID = fixture.injury[i].playerid;
        if (homePlayers.ContainsKey(playerID))
        {
          homePlayers[playerID].injuries.Add(fixture.injury[i]);
        }
        else
        {
          awayPlayers[playerID].injuries.Add(fixture.injury[i]);
        }
      }

      for (int i = 0; i < fixture.yellow.Count; i++)
      {
        matchEvents.Add(new int[]{fixture.yellow[i].time, (int) MatchEventType.YellowCard, i});
        int playerID = fixture.yellow[i].playerid;
        if (homePlayers.ContainsKey(playerID))
        {
          homePlayers[playerID].yellow.Add(fixture.yellow[i]);
        }
        else
        {
          awayPlayers[playerID].yellow.Add(fixture.yellow[i]);
        }
      }

      for (int i = 0; i < fixture.red.Count; i++)
      {
        matchEvents.Add(new int[]{fixture.red[i].time, (int) MatchEventType.RedCard, i});
        int playerID = fixture.red[i].playerid;
        if (homePlayers.ContainsKey(playerID))
        {
          homePlayers[playerID].red.Add(fixture.red[i]);
        }
        else
        {
          awayPlayers[playerID].red.Add(fixture.red[i]);
        }
      }

      // A sub record goes to both the player coming on and the player going off, on the side of
      // the player coming on; DrawLineup relies on this to show on and off times.
      for (int i = 0; i < fixture.sub.Count; i++)
      {
        matchEvents.Add(new int[]{fixture.sub[i].time, (int) MatchEventType.Sub, i});
        int subOnPlayerID = fixture.sub[i].playeronid;
        int subOffPlayerID = fixture.sub[i].playeroffid;
        if (homePlayers.ContainsKey(subOnPlayerID))
        {
          homePlayers[subOnPlayerID].sub.Add(fixture.sub[i]);
          homePlayers[subOffPlayerID].sub.Add(fixture.sub[i]);
        }
        else
        {
          awayPlayers[subOnPlayerID].sub.Add(fixture.sub[i]);
          awayPlayers[subOffPlayerID].sub.Add(fixture.sub[i]);
        }
      }
      // Sorts by latest minute first, with ties going to the higher MatchEventType value. Example:
      // {30,Goal}, {75,YellowCard} and {30,Sub} become 75 YellowCard, 30 Sub, 30 Goal.
      matchEvents.Sort(
          delegate (int[] a, int[] b)
          {
            if (b[0] < a[0]) return -1;
            if (b[0] > a[0]) return 1;
            return b[1] - a[1];
          }
      );
    }

    /// <summary>
    /// Any value other than the three tab constants hides all three panels.
    /// </summary>
    void ShowMatchReportTab(int TabToShow)
    {
        // Each panel's state is set from its comparison, so exactly one panel is visible for a
        // valid tab id.
        MatchStats.SetActive(TabToShow == MATCH_STATS_TAB);
        awayTeamStats.SetActive(TabToShow == AWAY_STATS_TAB);
        homeTeamStats.SetActive(TabToShow == HOME_STATS_TAB);
    }

        /// <summary>
        /// Continue handler: VIP users continue at once. Otherwise, on non-desktop builds where
        /// IsChinaBuild is false and the managed club did not win, the first click shows an
        /// interstitial instead of continuing.
        /// </summary>
        private void ShowAfterMatchAd()
        {
            // Don't show advert if player has season pass (CH-3169)
            if (Game.instance.VIP == 1)
            {
                Game.instance.StartCoroutine(UI.GetInstance().ContinueButtonClick(continueBtn));
            }
            // Only show advert once, on mobile, when the user didn't win
            else if (ShowAd && !Game.isDesktop && !Game.instance.IsChinaBuild && ShouldShowAdvert())
            {
                // The flag is cleared and this click does not continue, so the user must press the
                // button again to move on.
                AdsController.Instance.ShowInterstitial();
                ShowAd = false;
            }
            else
            {
                Game.instance.StartCoroutine(UI.GetInstance().ContinueButtonClick(continueBtn));
            }
        }

        /// <summary>
        /// Returns true when the club at ManagedClub[0] lost or drew, comparing goals plus penalty
        /// values for each side.
        /// </summary>
        private bool ShouldShowAdvert()
        {
            bool loser = false;
            short humanTeam = (fixture.clubid[0] == Game.instance.ManagedClub[0].ClubID) ? fixture.clubid[0] : Game.instance.g_matchday_nextfix.clubid[1];
            short computerTeam = (fixture.clubid[0] != Game.instance.ManagedClub[0].ClubID) ? fixture.clubid[0] : Game.instance.g_matchday_nextfix.clubid[1];

            // Example: home club managed, 1-1 with penalties 3-4 gives 4 against 5, a loss. When
            // both pen entries are equal they cancel out, leaving the goals to decide.
            if ((fixture.clubid[0] == Game.instance.ManagedClub[0].ClubID && ((fixture.score[0] + fixture.pen[0]) < (fixture.score[1] + fixture.pen[1]))) || // Home team managed, but lost (goals + pen)
                (fixture.clubid[1] == Game.instance.ManagedClub[0].ClubID && ((fixture.score[1] + fixture.pen[1]) < (fixture.score[0] + fixture.pen[0])))) // Away team managed, but lost (goals + pen)
            {
                loser = true;
            }

            // A draw also counts, so the result means "did not win". A fixture where the managed
            // club is on neither side returns false.
            if ((fixture.clubid[0] == Game.instance.ManagedClub[0].ClubID && ((fixture.score[0] + fixture.pen[0]) == (fixture.score[1] + fixture.pen[1]))) || // Home team managed, drew (goals + pen)
                (fixture.clubid[1] == Game.instance.ManagedClub[0].ClubID && ((fixture.score[1] + fixture.pen[1]) == (fixture.score[0] + fixture.pen[0])))) // Away team managed, drew (goals + pen)
            {
                loser = true;
            }

            return loser;
        }
  }

}
