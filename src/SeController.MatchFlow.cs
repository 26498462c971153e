using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace cyberio
{
	public partial class SeController : MonoBehaviour
	{
		public static SeController instance;

		// Match speed chosen by the player: 0..4 play the match at SPEED_FACTORS times real time,
		// 5 is the quick match (no visuals, the result as fast as it can be run).
		public static int speedLevel = 3;

		static readonly float[] SPEED_FACTORS = { 1f, 2f, 4f, 8f, 16f };
		const int QUICK_SPEED = 5;
		// Match seconds run per frame in a quick match.
		const float QUICK_STEP = 300f;
		// Time multiplier outside the highlights, and while a skipped stoppage runs out.
		const float FAST_FORWARD = 12f;
		// Highlight modes 0..4: the ball is in a highlight when it is at least this far from the
		// halfway line (0 = the whole match is shown). Mode 5 is the quick match.
		static readonly float[] HIGHLIGHT_ZONES = { 0f, 17f, 25f, 32f, 36f };
		// A highlight stays on for at least this many match seconds once it has started.
		const float HIGHLIGHT_HOLD = 6f;
		const float COMMENTARY_SHOW_TIME = 3f;
		const float GOAL_CELEBRATION_TIME = 40f;
		const float SUB_STOPPAGE_TIME = 20f;
		const float PLAYER_STATS_REFRESH = 1f;
		// Safety bound for running a match to its end in one go: 200 * 300 s.
		const int MAX_QUICK_STEPS = 200;

		static readonly string[] HA = { "home", "away" };

		// ---- prefabs and art set in the scene
		public GameObject ballPrefab;
		public GameObject medicPrefab;
		public GameObject refereeCardPrefab;
		public GameObject playerDetailsPrefab;
		public Sprite yellowCard;
		public Sprite redCard;
		public Sprite secondYellow;
		public Sprite goalIcon;
		// Indexed by the SND_* numbers.
		public AudioClip[] clips = new AudioClip[0];
		public bool showDebugMarkings;

		// ---- read by the engine and the other match scripts
		public float time;
		public bool HasFinishedMatch;
		// 1 while the match is shown at watch speed, the fast-forward multiplier otherwise, 0 while
		// paused.
		public float TimeScale;
		// Real seconds spent in the 2D view [0] and the 3D view [1].
		public float[] MatchViewTimes = new float[2];
		public MatchViewType currentMatchView = MatchViewType.View_3D;
		public MatchViewType currentHighlightView = MatchViewType.View_3D;
		public bool nightMatch;
		public float fogDensity;
		public Fixture g_matchday_nextfix;
		public Transform ballLookTarget;
		public bool refereeVisible;
		public TacticInfo seTacticInfo = new TacticInfo();
		public TacticAction seTacticAction = new TacticAction();
		public int debugForceInjuries;
		public bool debugNoOffsides;
		public bool debugKnobbleBots;
		public bool debugNoLongballError;
		public bool debugNoSpaceballError;
		public bool debugNoCornerError;

		// ---- fixture
		public SeFixtureInfo seFixInfo;
		int seed;
		bool shootout;
		short managedClubID;
		string homeAway = "home";
		Color HomeColour1, HomeColour2, AwayHomeColour1, AwayHomeColour2, AwayColour1, AwayColour2;
		int homeKitStyle, awayHomeKitStyle, awayKitStyle;

		// ---- engine
		cSoccerEngine sm;
		cMatch match;

		// ---- pitch holder
		Vector3 localPos;
		Vector3 localEuler;
		Vector3 localScale;

		// ---- UI
		GameObject matchCanvas;
		GameObject overviewScreen;
		GameObject playerStatsScreen;
		GameObject matchOverlay;
		GameObject matchControls;
		GameObject tacticsGameObject;
		GameObject debugOptions;
		GameObject quickMatchScreen;
		GameObject topPanel;
		GameObject skipButton;
		GameObject tacticsControls;
		GameObject matchControlButtons;
		GameObject liveTable;
		GameObject statistics;
		GameObject liveScores;
		GameObject allGames;
		GameObject statsPanel;
		GameObject homePlayersPanel;
		GameObject awayPlayersPanel;
		GameObject homePlayerTemplate;
		GameObject homePlayerSubTemplate;
		GameObject awayPlayerTemplate;
		GameObject awayPlayerSubTemplate;
		GameObject tutorial;
		Tutorial tutorialObject;
		bool tutorialShown;
		TacticsScreen tacticsScreen;
		Transform debugScrollArea;
		Transform debugVarsArea;
		bool isUltraThinScreen;
		float screenMargin;
		CanvasGroup[] scoreboard;
		CanvasGroup commentaryBar;
		Text homeScoreText, awayScoreText;
		Text homeScoreOverviewText, awayScoreOverviewText;
		Text homeQuickScoreText, awayQuickScoreText;
		MatchTimeOfDay weatherController;
		ExampleClass test;

		// ---- settings
		int highlightMode = 2;
		SkipReason currentSkip = SkipReason.NONE;
		bool skipButtonPressed;
		bool soundOn = true;
		AudioSource[] sounds = new AudioSource[0];

		// ---- pitch objects
		PlayerVisuals[] team1Players;
		PlayerVisuals[] team2Players;
		PlayerVisuals refereeVisual;
		PlayerVisuals physioVisual;
		PlayerModelGenerator playerGen;
		FixtureKitHelper fixtureKitHelper;
		GameObject ball;
		Transform ballVisual;
		GameObject ballAhead;
		Quaternion ballRot;
		GameObject medic;
		GameObject refereeCardInstance;
		Material refereeCardMaterial;
		GameObject tvTarget;
		GameObject transformHelper;
		GameObject transformHelper2;
		GameObject transformHelper3;
		Cloth homeGoalNetting;
		Cloth awayGoalNetting;

		// ---- animation contact times (CalculatePlayerAnimationDelays)
		Dictionary<string, float> animationDelays = new Dictionary<string, float>();
		Dictionary<string, float> animationSpeeds = new Dictionary<string, float>();

		// ---- live panels
		List<LiveTableOutput> seLiveTable = new List<LiveTableOutput>();
		List<LiveScoresOutput> seLiveScores = new List<LiveScoresOutput>();
		List<LiveScoresOutput> seAllGames = new List<LiveScoresOutput>();
		int liveScoresCounter;
		cPlayerStats[] homePlayers;
		cPlayerStats[] awayPlayers;
		// Points, goal difference and games played of each live-table club before today's games.
		Dictionary<short, int[]> liveTableBase = new Dictionary<short, int[]>();
		bool liveTableDrawn;
		bool liveTableIsCup;

		// ---- match flow
		bool quickMatch;
		bool paused;
		bool resultSaved;
		bool leavingMatch;
		bool inHighlight;
		float highlightUntil;
		float skipReasonUntil;
		int lastPeriod;
		bool lastHalfStart;
		int[] knownGoals = new int[2];
		int[] goalsShown = new int[2];
		int[] knownYellows = new int[2];
		int[] knownReds = new int[2];
		int[] knownSubs = new int[2];
		float commentaryTimer;
		int commentaryShown;
		float playerStatsTimer;
		MatchView currentView = MatchView.Pitch;
		StatsView currentStatsView = StatsView.Statistics;
		string homeScorersText = string.Empty;
		string awayScorersText = string.Empty;
		// Possession totals sampled once a match minute, for the last-five-minutes share.
		List<float[]> possessionSamples = new List<float[]>();

		void Awake()
		{
			instance = this;
		}

		void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
		}

		void Update()
		{
			if (match == null || HasFinishedMatch)
			{
				return;
			}
			UnityDeltaTime = Time.deltaTime;

			MatchViewType view = ShownView();
			MatchViewTimes[view == MatchViewType.View_2D ? 0 : 1] += Time.deltaTime;
			if (time == 0f)
			{
				// Hidden once the overlay's Start has labelled it; it shows at full time.
				matchOverlay.transform.Find("EndContinueButton").gameObject.SetActive(false);
			}

			float step;
			if (quickMatch)
			{
				TimeScale = FAST_FORWARD;
				inHighlight = false;
				match.highlightState = 0;
				step = QUICK_STEP;
			}
			else if (paused)
			{
				TimeScale = 0f;
				step = 0f;
			}
			else
			{
				UpdateHighlight();
				bool skipping = skipButtonPressed && currentSkip != SkipReason.NONE;
				TimeScale = (inHighlight && !skipping) ? 1f : FAST_FORWARD;
				step = Time.deltaTime * SPEED_FACTORS[Mathf.Clamp(speedLevel, 0, SPEED_FACTORS.Length - 1)] * TimeScale;
			}

			bool finished = false;
			if (step > 0f)
			{
				time += step;
				finished = sm.step(step);
			}

			CheckMatchEvents();
			CheckPeriods();
			ProcessLiveScores();
			UpdateSkipReasons();
			UpdateScoreboard();
			if (!quickMatch)
			{
				UpdateVisuals();
				PlayPlayerAnimations();
				if (weatherController != null)
				{
					weatherController.SetWeatherEffectSpeed(TimeScale);
				}
			}
			UpdateCommentaryBar();
			RefreshOpenPanels();

			if (finished)
			{
				FullTime();
			}
		}

		/// <summary>
		/// Takes the fixture the game prepared (Game.LoadFixtureToSE fills Game.g_fixInfo before the
		/// match scene loads) and the settings that come with it.
		/// </summary>
		void SetMatchProperties()
		{
			Game game = Game.instance;
			if (game == null || game.g_fixInfo == null || game.g_fixInfo.fixtureInfo == null || game.g_fixInfo.fixtureInfo.home == null || game.g_fixInfo.fixtureInfo.away == null)
			{
				throw new InvalidOperationException("The match scene needs Game.instance.g_fixInfo filled by Game.LoadFixtureToSE before it loads.");
			}
			// The same object the game reads back in SaveFixtureFromSE.
			seFixInfo = game.g_fixInfo;
			SeFixtureInfo.SeFixtureInfoData info = seFixInfo.fixtureInfo;

			g_matchday_nextfix = game.g_matchday_nextfix;
			seed = info.seed;
			shootout = info.penalties;
			managedClubID = Game.GetCurrentUserClubID();

			HomeColour1 = info.home.colour;
			HomeColour2 = info.home.numberColour;
			AwayHomeColour1 = info.away.colour;
			AwayHomeColour2 = info.away.numberColour;
			AwayColour1 = info.away.colourAway;
			AwayColour2 = info.away.numberColourAway;
			homeKitStyle = ParseKitStyle(info.home.kitID);
			awayHomeKitStyle = ParseKitStyle(info.away.kitID);
			awayKitStyle = ParseKitStyle(info.away.kitIDAway);

			// One audio source per clip, and at least one slot per SND_* number.
			sounds = new AudioSource[Mathf.Max(clips.Length, SND_CROWD_INT + 1)];

			if (game.g_LiveTable != null && game.g_LiveScores != null && game.g_allGames != null)
			{
				seLiveTable = new List<LiveTableOutput>(game.g_LiveTable);
				seLiveScores = new List<LiveScoresOutput>(game.g_LiveScores);
				seAllGames = new List<LiveScoresOutput>(game.g_allGames);
			}
			else
			{
				BuildLiveLists();
			}
			liveScoresCounter = 0;
			liveTableIsCup = g_matchday_nextfix != null && g_matchday_nextfix.competitiontype == Constants.COMPETITION_TYPE_CONTINENTAL;
			liveTableBase.Clear();
			foreach (LiveTableOutput row in seLiveTable)
			{
				liveTableBase[row.clubID] = new int[] { row.currentPoints, row.StartingGD, row.played };
			}
		}

		static int ParseKitStyle(string kitID)
		{
			int style;
			return int.TryParse(kitID, out style) ? style : 0;
		}

		/// <summary>
		/// Builds the live lists from the schedule: the other games of the competition played on the
		/// same day (already played by the day's processing), their goals and red cards in minute
		/// order, and the league or cup-group table as it stood before today's games.
		/// </summary>
		void BuildLiveLists()
		{
			seLiveTable = new List<LiveTableOutput>();
			seLiveScores = new List<LiveScoresOutput>();
			seAllGames = new List<LiveScoresOutput>();
			Fixture fixture = g_matchday_nextfix;
			if (fixture == null || Game.instance.g_season == null || Game.instance.g_season.Schedule == null)
			{
				return;
			}

			FixtureSet today = null;
			foreach (FixtureSet set in Game.instance.g_season.Schedule.schedule)
			{
				if (set.Fixtures.Contains(fixture))
				{
					today = set;
					break;
				}
			}
			List<Fixture> others = new List<Fixture>();
			if (today != null)
			{
				foreach (Fixture f in today.Fixtures)
				{
					// Domestic competitions of two countries share ids, so the country must match too;
					// a continental game's country is its home club's.
					bool sameCountry = f.countryid == fixture.countryid || fixture.competitiontype == (int)Fixture.CompetitionTypes.ContinentalFixture;
					if (f != fixture && f.competitiontype == fixture.competitiontype && f.competitionid == fixture.competitionid && sameCountry && f.clubid[0] != 0 && f.clubid[1] != 0)
					{
						others.Add(f);
					}
				}
			}

			foreach (Fixture f in others)
			{
				LiveScoresOutput game = new LiveScoresOutput();
				game.homeClubID = f.clubid[0];
				game.awayClubID = f.clubid[1];
				game.homeClubName = Club.GetName(f.clubid[0]);
				game.awayClubName = Club.GetName(f.clubid[1]);
				seAllGames.Add(game);
			}

			List<LiveScoresOutput> events = new List<LiveScoresOutput>();
			foreach (Fixture f in others)
			{
				if (f.possession[0] == 0)
				{
					continue;
				}
				List<LiveScoresOutput> fixtureEvents = new List<LiveScoresOutput>();
				foreach (Goal goal in f.goal)
				{
					LiveScoresOutput e = NewOtherGameEvent(f, goal.playerid, goal.time, true);
					e.type = goal.type;
					fixtureEvents.Add(e);
				}
				foreach (GameEvent red in f.red)
				{
					fixtureEvents.Add(NewOtherGameEvent(f, red.playerid, red.time, false));
				}
				fixtureEvents = fixtureEvents.OrderBy(e => e.eventTime).ThenBy(e => e.goalEvent ? 0 : 1).ToList();
				int homeGoals = 0, awayGoals = 0;
				foreach (LiveScoresOutput e in fixtureEvents)
				{
					if (e.goalEvent)
					{
						if (e.HomeEvent)
						{
							homeGoals++;
						}
						else
						{
							awayGoals++;
						}
					}
					e.homeScore = homeGoals;
					e.awayScore = awayGoals;
				}
				events.AddRange(fixtureEvents);
			}
			seLiveScores = events.OrderBy(e => e.eventTime).ToList();

			if (fixture.competitiontype == (int)Fixture.CompetitionTypes.LeagueFixture)
			{
				BuildLeagueLiveTable(fixture, others);
			}
			else if (fixture.competitiontype == Constants.COMPETITION_TYPE_CONTINENTAL)
			{
				ContinentalComp cc;
				if (Game.instance.g_continentalCompetitions.TryGetValue(fixture.competitionid, out cc) && cc != null && cc.Status == ContinentalCompStatus.GroupStage)
				{
					BuildGroupLiveTable(fixture, cc, today);
				}
			}
		}

		static LiveScoresOutput NewOtherGameEvent(Fixture f, int playerID, int minute, bool goalEvent)
		{
			LiveScoresOutput e = new LiveScoresOutput();
			e.homeClubID = f.clubid[0];
			e.awayClubID = f.clubid[1];
			e.homeClubName = Club.GetName(f.clubid[0]);
			e.awayClubName = Club.GetName(f.clubid[1]);
			e.goalEvent = goalEvent;
			e.HomeEvent = Array.IndexOf(f.tm2_playerid, playerID) < 0;
			e.playerName = PlayerData.GetSurname(playerID);
			e.eventTime = minute;
			return e;
		}

		static int ResultPoints(int goalsFor, int goalsAgainst)
		{
			if (goalsFor > goalsAgainst)
			{
				return 3;
			}
			return goalsFor == goalsAgainst ? 1 : 0;
		}

		/// <summary>
		/// The league table without the other games played today, which the day's processing has
		/// already added to it.
		/// </summary>
		void BuildLeagueLiveTable(Fixture fixture, List<Fixture> others)
		{
			League league = Helpers.GetLeagueFromSeason(fixture.competitionid);
			if (league == null)
			{
				return;
			}
			List<LiveTableOutput> rows = new List<LiveTableOutput>();
			for (int i = 0; i < league.NumClubs; i++)
			{
				LiveTableOutput row = new LiveTableOutput();
				row.clubID = league.ClubID[i];
				row.clubName = Club.GetName(row.clubID);
				row.leagueID = league.LeagueDataID;
				row.played = league.GamesPld[i];
				row.currentPoints = league.GamesWon[i] * 3 + league.GamesDrawn[i];
				row.StartingGD = league.GoalsFor[i] - league.GoalsAgainst[i];
				rows.Add(row);
			}
			foreach (Fixture f in others)
			{
				if (f.possession[0] == 0)
				{
					continue;
				}
				for (int side = 0; side < 2; side++)
				{
					LiveTableOutput row = rows.Find(r => r.clubID == f.clubid[side]);
					if (row == null)
					{
						continue;
					}
					row.played--;
					row.currentPoints -= ResultPoints(f.score[side], f.score[1 - side]);
					row.StartingGD -= f.score[side] - f.score[1 - side];
				}
			}
			SetStartPositions(rows);
		}

		/// <summary>
		/// The managed club's group table from the group games played before today.
		/// </summary>
		void BuildGroupLiveTable(Fixture fixture, ContinentalComp cc, FixtureSet today)
		{
			List<short> group = cc.groups.Find(g => g.Contains(fixture.clubid[0]));
			if (group == null)
			{
				return;
			}
			List<LiveTableOutput> rows = new List<LiveTableOutput>();
			foreach (short clubID in group)
			{
				LiveTableOutput row = new LiveTableOutput();
				row.clubID = clubID;
				row.clubName = Club.GetName(clubID);
				rows.Add(row);
			}
			foreach (FixtureSet set in Game.instance.g_season.Schedule.schedule)
			{
				if (set == today)
				{
					continue;
				}
				foreach (Fixture f in set.Fixtures)
				{
					if (f.competitiontype != fixture.competitiontype || f.competitionid != fixture.competitionid || f.possession[0] == 0 || !group.Contains(f.clubid[0]) || !group.Contains(f.clubid[1]))
					{
						continue;
					}
					for (int side = 0; side < 2; side++)
					{
						LiveTableOutput row = rows.Find(r => r.clubID == f.clubid[side]);
						row.played++;
						row.currentPoints += ResultPoints(f.score[side], f.score[1 - side]);
						row.StartingGD += f.score[side] - f.score[1 - side];
					}
				}
			}
			SetStartPositions(rows);
		}

		void SetStartPositions(List<LiveTableOutput> rows)
		{
			seLiveTable = rows
				.OrderByDescending(r => r.currentPoints)
				.ThenByDescending(r => r.StartingGD)
				.ThenByDescending(r => r.clubName)
				.ToList();
			for (int i = 0; i < seLiveTable.Count; i++)
			{
				seLiveTable[i].currentGoalDifference = seLiveTable[i].StartingGD;
				seLiveTable[i].StartPosition = i + 1;
				// Until the first redraw the place is kept 1-based, so the first drawing
				// (DrawleaguePositionChange without the offset) compares like with like.
				seLiveTable[i].currentPosition = i + 1;
			}
		}

		/// <summary>
		/// Every club playing today starts on a draw: one point and one game more than before
		/// kick-off. The table is put in its new order, places still 1-based for the first drawing.
		/// </summary>
		void AddStartGameDrawPoints()
		{
			List<short> playing = new List<short>();
			playing.Add(seFixInfo.fixtureInfo.home.clubDataID);
			playing.Add(seFixInfo.fixtureInfo.away.clubDataID);
			foreach (LiveScoresOutput game in seAllGames)
			{
				playing.Add(game.homeClubID);
				playing.Add(game.awayClubID);
			}
			foreach (LiveTableOutput row in seLiveTable)
			{
				if (playing.Contains(row.clubID))
				{
					row.currentPoints += 1;
					row.played += 1;
				}
			}
			seLiveTable = seLiveTable
				.OrderByDescending(r => r.currentPoints)
				.ThenByDescending(r => r.currentGoalDifference)
				.ThenByDescending(r => r.clubName)
				.ToList();
			for (int i = 0; i < seLiveTable.Count; i++)
			{
				seLiveTable[i].currentPosition = i + 1;
			}
			liveTableDrawn = true;
		}

		/// <summary>
		/// Sets a club's live row from today's score.
		/// </summary>
		void SetLiveTableScore(short clubID, int goalsFor, int goalsAgainst)
		{
			LiveTableOutput row = seLiveTable.Find(r => r.clubID == clubID);
			int[] start;
			if (row == null || !liveTableBase.TryGetValue(clubID, out start))
			{
				return;
			}
			row.currentPoints = start[0] + ResultPoints(goalsFor, goalsAgainst);
			row.currentGoalDifference = start[1] + goalsFor - goalsAgainst;
			row.played = start[2] + 1;
			row.redraw = true;
		}

		bool InLiveTable(short clubID)
		{
			return seLiveTable.Exists(r => r.clubID == clubID);
		}

		void RedrawLiveTable(short homeID, short awayID, int liveScoresIndex)
		{
			if (!liveTableDrawn || !InLiveTable(homeID) || !InLiveTable(awayID))
			{
				return;
			}
			short[] clubs = { homeID, awayID };
			if (liveTableIsCup)
			{
				UpdateLivetable(clubs, liveScoresIndex, true);
			}
			else
			{
				UpdateLivetable(clubs, liveScoresIndex);
			}
		}

		/// <summary>
		/// Sets up the controller's side of the match: the clock, the mode and the event counters,
		/// and puts the figures where the engine has them at kick-off.
		/// </summary>
		void initMatch(SeFixtureInfo info)
		{
			match = sm.match;
			time = 0f;
			HasFinishedMatch = false;
			resultSaved = false;
			leavingMatch = false;
			paused = false;
			TimeScale = 0f;
			MatchViewTimes = new float[2];
			quickMatch = speedLevel == QUICK_SPEED || highlightMode == QUICK_SPEED || (Game.instance != null && Game.instance.SkipMatch);
			if (quickMatch)
			{
				quickMatchScreen.SetActive(true);
			}
			for (int side = 0; side < 2; side++)
			{
				knownGoals[side] = 0;
				goalsShown[side] = 0;
				knownYellows[side] = 0;
				knownReds[side] = 0;
				knownSubs[side] = 0;
			}
			lastPeriod = match.currentPeriod;
			lastHalfStart = match.halfStart;
			inHighlight = true;
			highlightUntil = HIGHLIGHT_HOLD;
			currentSkip = SkipReason.NONE;
			skipButtonPressed = false;
			homeScorersText = string.Empty;
			awayScorersText = string.Empty;
			possessionSamples.Clear();
			if (!quickMatch)
			{
				UpdateVisuals();
			}
			commentaryShown = 0;
			UpdateCommentaryBar();
		}

		/// <summary>
		/// Scoreboard, quick-match screen and overview header at kick-off.
		/// </summary>
		void InitMatchOverlay(SeFixtureInfo info)
		{
			SeFixtureInfo.SeFixtureInfoData fi = info.fixtureInfo;
			topPanel.transform.Find("HomeTeam/TeamName").GetComponent<Text>().text = fi.home.name;
			topPanel.transform.Find("AwayTeam/TeamName").GetComponent<Text>().text = fi.away.name;
			topPanel.transform.Find("HomeTeam/KitColour").GetComponent<Image>().color = fixtureKitHelper.homeColour1;
			topPanel.transform.Find("AwayTeam/KitColour").GetComponent<Image>().color = fixtureKitHelper.awayColour1;
			topPanel.transform.Find("ScorePanel/HomeScore").GetComponent<Text>().text = "0";
			topPanel.transform.Find("ScorePanel/AwayScore").GetComponent<Text>().text = "0";
			topPanel.transform.Find("ScorePanel/MatchTime").GetComponent<Text>().text = "00:00";
			topPanel.transform.Find("ScorePanel/HalfTimeString").gameObject.SetActive(false);
			topPanel.transform.Find("ScorePanel/FullTimeString").gameObject.SetActive(false);
			topPanel.transform.Find("ScorePanel/ExtraTimeString").gameObject.SetActive(false);
			topPanel.transform.Find("ScorePanel/ExtraHalfTimeString").gameObject.SetActive(false);

			quickMatchScreen.transform.Find("Scores/HomeName").GetComponent<Text>().text = fi.home.name;
			quickMatchScreen.transform.Find("Scores/AwayName").GetComponent<Text>().text = fi.away.name;
			quickMatchScreen.transform.Find("Scores/HomeScore").GetComponent<Text>().text = "0";
			quickMatchScreen.transform.Find("Scores/AwayScore").GetComponent<Text>().text = "0";
			quickMatchScreen.transform.Find("Scores/MatchTime").GetComponent<Text>().text = "00:00";
			quickMatchScreen.transform.Find("Scores/AggrBox/AggScore").GetComponent<Text>().text = fi.leg1AwayScore + " - " + fi.leg1HomeScore;
			quickMatchScreen.transform.Find("Scores/PensBox/PenScore").GetComponent<Text>().text = "0 - 0";

			overviewScreen.transform.Find("Goalscorers/Score/HomeName").GetComponent<Text>().text = fi.home.name;
			overviewScreen.transform.Find("Goalscorers/Score/AwayName").GetComponent<Text>().text = fi.away.name;
			overviewScreen.transform.Find("Goalscorers/Score/ScorePanel/HomeScore").GetComponent<Text>().text = "0";
			overviewScreen.transform.Find("Goalscorers/Score/ScorePanel/AwayScore").GetComponent<Text>().text = "0";
			overviewScreen.transform.Find("Goalscorers/HomeScorers").GetComponent<Text>().text = string.Empty;
			overviewScreen.transform.Find("Goalscorers/AwayScorers").GetComponent<Text>().text = string.Empty;

			tacticsControls.SetActive(false);
			currentSkip = SkipReason.NONE;
			HideSkipButton();
		}

		/// <summary>
		/// The side bar switches between the pitch, the overview, the tactics and the player stats;
		/// the overview's tabs between statistics, latest scores, live table and other games.
		/// </summary>
		void SetUpSideBar()
		{
			MatchOverlay overlay = matchOverlay.GetComponent<MatchOverlay>();
			AddClick(overlay.pitchBtn, () => { ShowMatchView(MatchView.Pitch); });
			AddClick(overlay.overview2Dbtn, () => { ShowMatchView(currentView == MatchView.Overview ? MatchView.Pitch : MatchView.Overview); });
			AddClick(overlay.tacticsBtn, () => { ShowMatchView(MatchView.Tactics); });
			AddClick(overlay.playerStatsBtn, () => { ShowMatchView(currentView == MatchView.PlayerStats ? MatchView.Pitch : MatchView.PlayerStats); });

			Transform tabs = overviewScreen.transform.Find("statsPanel/Panel");
			AddClick(tabs.Find("StatsBtn").gameObject, () => { ShowStatsView(StatsView.Statistics); });
			AddClick(tabs.Find("LatestScoresBtn").gameObject, () => { ShowStatsView(StatsView.LiveScores); });
			AddClick(tabs.Find("LiveTableBtn").gameObject, () => { ShowStatsView(StatsView.LiveTable); });
			AddClick(tabs.Find("AllGamesBtn").gameObject, () => { ShowStatsView(StatsView.OtherGames); });
			AddClick(overviewScreen.transform.Find("CloseBtn").gameObject, () => { ShowMatchView(MatchView.Pitch); });
			AddClick(playerStatsScreen.transform.Find("CloseBtn").gameObject, () => { ShowMatchView(MatchView.Pitch); });
			ShowStatsView(StatsView.Statistics);
		}

		static void AddClick(GameObject buttonObject, UnityEngine.Events.UnityAction action)
		{
			Button button = buttonObject.GetComponent<Button>();
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(action);
		}

		void ShowMatchView(MatchView view)
		{
			if (HasFinishedMatch && view == MatchView.Tactics)
			{
				return;
			}
			currentView = view;
			overviewScreen.SetActive(view == MatchView.Overview);
			tacticsGameObject.SetActive(view == MatchView.Tactics);
			playerStatsScreen.SetActive(view == MatchView.PlayerStats);
			tacticsControls.SetActive(view == MatchView.Tactics);
			matchControlButtons.SetActive(view != MatchView.Tactics);
			// The match waits while the tactics are being changed.
			paused = view == MatchView.Tactics;
			if (view == MatchView.Tactics)
			{
				tacticsScreen.originalInst.copy(tacticsScreen.tacticsMatch.inst);
				tacticsScreen.InitTacticsScreen();
			}
			RefreshOpenPanels();
		}

		void ShowStatsView(StatsView view)
		{
			currentStatsView = view;
			statistics.SetActive(view == StatsView.Statistics);
			liveScores.SetActive(view == StatsView.LiveScores);
			liveTable.SetActive(view == StatsView.LiveTable);
			allGames.SetActive(view == StatsView.OtherGames);
		}

		void ConfirmTactics()
		{
			sm.match.setTeamTactics(tacticsScreen.tacticsMatch, homeAway);
			ShowMatchView(MatchView.Pitch);
		}

		void CancelTactics()
		{
			tacticsScreen.tacticsMatch.inst.copy(tacticsScreen.originalInst);
			ShowMatchView(MatchView.Pitch);
		}

		/// <summary>
		/// The top panel's settings button opens the match controls: speed (levels 0..4), highlight
		/// mode (0 = whole match .. 4 = chances only) and the 2D/3D views. The choices are kept in
		/// PlayerPrefs under the keys Start reads.
		/// </summary>
		void SetupMatchControls()
		{
			matchControls.SetActive(false);
			debugOptions.SetActive(false);
			AddClick(matchControlButtons.transform.Find("SettingsBtn").gameObject, () => { matchControls.SetActive(!matchControls.activeSelf); });
			AddClick(matchControls.transform.Find("CloseBtn").gameObject, () => { matchControls.SetActive(false); });
			AddClick(matchControls.transform.Find("Speed/DownBtn").gameObject, () => { ChangeSpeed(-1); });
			AddClick(matchControls.transform.Find("Speed/UpBtn").gameObject, () => { ChangeSpeed(1); });
			AddClick(matchControls.transform.Find("Highlights/DownBtn").gameObject, () => { ChangeHighlightMode(-1); });
			AddClick(matchControls.transform.Find("Highlights/UpBtn").gameObject, () => { ChangeHighlightMode(1); });
			AddClick(matchControls.transform.Find("View/ToggleBtn").gameObject, () => {
				currentMatchView = currentMatchView == MatchViewType.View_3D ? MatchViewType.View_2D : MatchViewType.View_3D;
				PlayerPrefs.SetInt("MatchViewSetting", (int)currentMatchView);
				DrawMatchControls();
			});
			AddClick(matchControls.transform.Find("HighlightView/ToggleBtn").gameObject, () => {
				currentHighlightView = currentHighlightView == MatchViewType.View_3D ? MatchViewType.View_2D : MatchViewType.View_3D;
				PlayerPrefs.SetInt("HighlightViewSetting", (int)currentHighlightView);
				DrawMatchControls();
			});
			AddClick(tacticsControls.transform.Find("CancelBtn").gameObject, () => { CancelTactics(); });
			AddClick(tacticsControls.transform.Find("ConfirmBtn").gameObject, () => { ConfirmTactics(); });
			DrawMatchControls();
		}

		void ChangeSpeed(int change)
		{
			speedLevel = Mathf.Clamp(speedLevel + change, 0, SPEED_FACTORS.Length - 1);
			PlayerPrefs.SetInt("MatchSpeed", speedLevel);
			DrawMatchControls();
		}

		void ChangeHighlightMode(int change)
		{
			highlightMode = Mathf.Clamp(highlightMode + change, 0, HIGHLIGHT_ZONES.Length - 1);
			PlayerPrefs.SetInt("HighlightMode_1.0.5", highlightMode);
			DrawMatchControls();
		}

		void DrawMatchControls()
		{
			matchControls.transform.Find("Speed/Value").GetComponent<Text>().text = (Mathf.Min(speedLevel, SPEED_FACTORS.Length - 1) + 1).ToString();
			matchControls.transform.Find("Highlights/Value").GetComponent<Text>().text = Mathf.Min(highlightMode, HIGHLIGHT_ZONES.Length - 1).ToString();
			matchControls.transform.Find("View/Value").GetComponent<Text>().text = currentMatchView == MatchViewType.View_3D ? "3D" : "2D";
			matchControls.transform.Find("HighlightView/Value").GetComponent<Text>().text = currentHighlightView == MatchViewType.View_3D ? "3D" : "2D";
		}

		/// <summary>
		/// The overview's statistics: names and every figure at 0.
		/// </summary>
		void InitMatchStatsView(SeFixtureInfo info)
		{
			statistics.transform.Find("HomeName").GetComponent<Text>().text = info.fixtureInfo.home.name;
			statistics.transform.Find("AwayName").GetComponent<Text>().text = info.fixtureInfo.away.name;
			statistics.transform.Find("Possession/Label").GetComponent<Text>().text = Translation.GetText("possession");
			statistics.transform.Find("Shots/Label").GetComponent<Text>().text = Translation.GetText("shots");
			statistics.transform.Find("ShotsOnTarget/Label").GetComponent<Text>().text = Translation.GetText("shots-on-target");
			statistics.transform.Find("Corners/Label").GetComponent<Text>().text = Translation.GetText("attr-corners");
			statistics.transform.Find("Cards/Label").GetComponent<Text>().text = Translation.GetText("cards");
			statistics.transform.Find("Last5Possession/Label").GetComponent<Text>().text = Translation.GetText("possession");
			UpdateMatchStatsView();
		}

		void UpdateMatchStatsView()
		{
			cTeamStats home = sm.match.matchStats.teams["home"];
			cTeamStats away = sm.match.matchStats.teams["away"];
			int homePoss = PossessionShare(home.poss, away.poss);
			SetStatRow("Possession", homePoss + "%", (100 - homePoss) + "%");
			SetStatRow("Shots", home.shot.ToString(), away.shot.ToString());
			SetStatRow("ShotsOnTarget", home.shotot.ToString(), away.shotot.ToString());
			SetStatRow("Corners", home.corner.ToString(), away.corner.ToString());
			SetStatRow("Cards", CardCount(home), CardCount(away));

			int last5 = homePoss;
			if (possessionSamples.Count > 0)
			{
				float[] then = possessionSamples[Mathf.Max(0, possessionSamples.Count - 6)];
				last5 = PossessionShare(home.poss - then[0], away.poss - then[1]);
			}
			SetStatRow("Last5Possession", last5 + "%", (100 - last5) + "%");
		}

		static int PossessionShare(float home, float away)
		{
			float total = home + away;
			return total > 0f ? Mathf.RoundToInt(home / total * 100f) : 50;
		}

		static string CardCount(cTeamStats stats)
		{
			int yellows = 0;
			foreach (List<float> list in stats.ycInfo.Values)
			{
				yellows += list.Count;
			}
			return yellows + " / " + stats.rcIDs.Count;
		}

		void SetStatRow(string row, string homeValue, string awayValue)
		{
			statistics.transform.Find(row + "/HomeValue").GetComponent<Text>().text = homeValue;
			statistics.transform.Find(row + "/AwayValue").GetComponent<Text>().text = awayValue;
		}

		/// <summary>
		/// One row per squad player under each panel, after the two templates, so that player i sits
		/// at child 1 + i (UpdatePlayerStats reads it there). Starters use the player template,
		/// substitutes the sub template.
		/// </summary>
		void InitPlayerStatsView(SeFixtureInfo info)
		{
			BuildPlayerRows(homePlayersPanel, homePlayerTemplate, homePlayerSubTemplate, info.fixtureInfo.home, sm.match.matchStats.teams["home"].playerStats.Length);
			BuildPlayerRows(awayPlayersPanel, awayPlayerTemplate, awayPlayerSubTemplate, info.fixtureInfo.away, sm.match.matchStats.teams["away"].playerStats.Length);
			homePlayerTemplate.SetActive(false);
			homePlayerSubTemplate.SetActive(false);
			awayPlayerTemplate.SetActive(false);
			awayPlayerSubTemplate.SetActive(false);
			playerStatsScreen.transform.Find("playerStatsPanel/HomeName").GetComponent<Text>().text = info.fixtureInfo.home.name;
			playerStatsScreen.transform.Find("playerStatsPanel/AwayName").GetComponent<Text>().text = info.fixtureInfo.away.name;
			RefreshPlayerStats();
		}

		void BuildPlayerRows(GameObject panel, GameObject template, GameObject subTemplate, SeFixtureInfo.SeFixtureInfoTeamData team, int statsLength)
		{
			// The templates are the first two children.
			template.transform.SetSiblingIndex(0);
			subTemplate.transform.SetSiblingIndex(1);
			int rows = Mathf.Max(team.players.Length, statsLength);
			for (int i = 1; i < rows; i++)
			{
				GameObject row = Instantiate(i <= 11 ? template : subTemplate, panel.transform, false);
				row.name = "Player" + i;
				row.transform.SetSiblingIndex(1 + i);
				SeFixtureInfo.SePlayerInfo player = i < team.players.Length ? team.players[i] : null;
				row.transform.Find("Name").GetComponent<Text>().text = player != null ? player.surName : string.Empty;
				row.transform.Find("Position").GetComponent<Text>().text = player != null ? PlayerPositionText(player.pos) : string.Empty;
				row.transform.Find("Rating").GetComponentInChildren<Text>().text = "-";
				row.transform.Find("Fitness").GetComponent<Text>().text = player != null ? Mathf.RoundToInt(player.fitness) + "%" : string.Empty;
				row.transform.Find("SubOff").gameObject.SetActive(false);
				row.transform.Find("SubOn").gameObject.SetActive(false);
				row.transform.Find("Card").gameObject.SetActive(false);
				row.SetActive(true);
			}
		}

		static string PlayerPositionText(int pos)
		{
			// Bit 0 is the goalkeeper; the rest group into defence, midfield and attack as in
			// EngineQuick (GK 1, DEF 14, MID 8176, FWD 57344).
			if ((pos & 1) != 0)
			{
				return "GK";
			}
			if ((pos & 14) != 0)
			{
				return "D";
			}
			if ((pos & 8176) != 0)
			{
				return "M";
			}
			return "F";
		}

		bool PlayerStatsReady()
		{
			foreach (string ha in HA)
			{
				cPlayerStats[] stats = sm.match.matchStats.teams[ha].playerStats;
				for (int i = 1; i < stats.Length; i++)
				{
					if (stats[i] == null)
					{
						return false;
					}
				}
			}
			return true;
		}

		void RefreshPlayerStats()
		{
			if (PlayerStatsReady())
			{
				UpdatePlayerStats();
			}
		}

		/// <summary>
		/// The desktop overview's last-five-minutes possession bar is laid out one frame late, once
		/// the desktop canvas has its size: it then spans its panel.
		/// </summary>
		IEnumerator AdjustLast5PossesionForDesktop()
		{
			yield return new WaitForEndOfFrame();
			RectTransform bar = overviewScreen.transform.Find("statsPanel/Stats/Last5Possession").GetComponent<RectTransform>();
			RectTransform panel = bar.parent.GetComponent<RectTransform>();
			bar.sizeDelta = new Vector2(panel.rect.width, bar.sizeDelta.y);
		}

		/// <summary>
		/// The goal the side attacks: in the first half the home side attacks the east goal (+x, the
		/// engine's goal direction 1) and the away side the west goal; they change ends in the second
		/// half. The goal objects hold their netting (Cloth) as a child.
		/// </summary>
		Transform GetOppositionGoalTransform(string ha, bool secondHalf)
		{
			bool east = (ha == "home") != secondHalf;
			return GameObject.Find(east ? "PitchExtras/Goals/GoalEast" : "PitchExtras/Goals/GoalWest").transform;
		}

		/// <summary>
		/// The figure of a 1-based squad number.
		/// </summary>
		public PlayerVisuals GetPlayerVisual(int playerNum, bool home)
		{
			PlayerVisuals[] team = home ? team1Players : team2Players;
			return team[playerNum - 1];
		}

		/// <summary>
		/// Players look at the ball in open play only: not while the teams line up or wait for a
		/// kick-off, not after full time.
		/// </summary>
		public bool IsValidPlayerLookState()
		{
			if (match == null || HasFinishedMatch)
			{
				return false;
			}
			int state = match.engineState;
			return state != CONST.LINEUP_250 && state != CONST.LINEUP_251 && state != CONST.LINEUP_252 && state != CONST.TEAM_TALK_101;
		}

		/// <summary>
		/// Back to the menu scene (build index 1). A match that has not ended yet is first run to its
		/// end, so that the result always goes into the fixture.
		/// </summary>
		public void LoadBackToMainMenu()
		{
			if (leavingMatch)
			{
				return;
			}
			leavingMatch = true;
			if (!HasFinishedMatch)
			{
				int steps = 0;
				bool finished = false;
				while (!finished)
				{
					if (++steps > MAX_QUICK_STEPS)
					{
						throw new InvalidOperationException("The match engine did not reach full time.");
					}
					time += QUICK_STEP;
					finished = sm.step(QUICK_STEP);
				}
				CheckMatchEvents();
				FullTime();
			}
			SaveResult();
			Game.instance.ReturningFromMatchday = true;
			SceneManager.LoadScene(1);
		}

		void SaveResult()
		{
			if (resultSaved)
			{
				return;
			}
			Game.SaveFixtureFromSE(ref g_matchday_nextfix, sm.match.matchStats, sm.matchSetup);
			resultSaved = true;
		}

		/// <summary>
		/// The final whistle: the result goes into the fixture, the other games' remaining events are
		/// shown, and the continue buttons lead back to the menu.
		/// </summary>
		void FullTime()
		{
			HasFinishedMatch = true;
			paused = false;
			TimeScale = 1f;
			match.highlightState = 0;
			while (liveScoresCounter < seLiveScores.Count)
			{
				ProcessLiveScoreEvent();
			}
			SaveResult();
			UpdateScoreboard();
			UpdateCommentaryBar();
			PlaySound(SND_WHISTLE);
			currentSkip = SkipReason.NONE;
			HideSkipButton();
			if (tacticsGameObject.activeSelf)
			{
				ShowMatchView(MatchView.Pitch);
			}
			RefreshPlayerStats();
			UpdateMatchStatsView();
			MatchBillboardController.instance.MatchEnded();

			quickMatchScreen.transform.Find("EndContinueButton").gameObject.SetActive(true);
			matchOverlay.transform.Find("EndContinueButton").gameObject.SetActive(true);
			matchOverlay.GetComponent<MatchOverlay>().OverlayOutroDone();
		}

		MatchViewType ShownView()
		{
			return inHighlight ? currentHighlightView : currentMatchView;
		}

		/// <summary>
		/// Whether the match is shown live: always in highlight mode 0, otherwise while the ball is
		/// in the highlight zone of the mode or a stoppage worth watching runs (held for a few
		/// seconds so that it does not flicker).
		/// </summary>
		void UpdateHighlight()
		{
			int mode = Mathf.Clamp(highlightMode, 0, HIGHLIGHT_ZONES.Length - 1);
			bool now = mode == 0 || currentSkip != SkipReason.NONE;
			if (!now)
			{
				v3d ballPos = match.ball.getPosition(Mathf.Max(0f, time - match.time));
				now = Mathf.Abs(ballPos.x) >= HIGHLIGHT_ZONES[mode];
			}
			if (now)
			{
				highlightUntil = time + HIGHLIGHT_HOLD;
			}
			inHighlight = now || time < highlightUntil;
			match.highlightState = inHighlight ? 1 : 0;
		}

		/// <summary>
		/// New goals, cards, injuries and substitutions in the match statistics since the last frame.
		/// </summary>
		void CheckMatchEvents()
		{
			// Goals are recorded under the scorer's side (an own goal under the side that conceded
			// it, as goal type 300); a goal the engine gave no scorer only raises the score.
			List<KeyValuePair<int, KeyValuePair<int, cScorerInfo>>> newGoals = new List<KeyValuePair<int, KeyValuePair<int, cScorerInfo>>>();
			for (int side = 0; side < 2; side++)
			{
				cTeamStats stats = sm.match.matchStats.teams[HA[side]];
				List<KeyValuePair<int, cScorerInfo>> goals = new List<KeyValuePair<int, cScorerInfo>>();
				foreach (KeyValuePair<int, List<cScorerInfo>> kvp in stats.scorerInfo)
				{
					foreach (cScorerInfo goal in kvp.Value)
					{
						goals.Add(new KeyValuePair<int, cScorerInfo>(kvp.Key, goal));
					}
				}
				goals = goals.OrderBy(g => g.Value.time).ToList();
				for (int i = knownGoals[side]; i < goals.Count; i++)
				{
					newGoals.Add(new KeyValuePair<int, KeyValuePair<int, cScorerInfo>>(side, goals[i]));
				}
				knownGoals[side] = goals.Count;
			}
			foreach (KeyValuePair<int, KeyValuePair<int, cScorerInfo>> g in newGoals.OrderBy(g => g.Value.Value.time))
			{
				int recordSide = g.Key;
				cScorerInfo info = g.Value.Value;
				// Engine goal types as SaveFixtureFromSE stores them: 2 penalty (1), 300 own goal (4).
				int type = info.goalType == 2 ? 1 : (info.goalType == 300 ? 4 : 0);
				int benefitSide = type == 4 ? 1 - recordSide : recordSide;
				OnGoal(benefitSide, PlayerName(recordSide, g.Value.Key), info.time, type);
			}
			for (int side = 0; side < 2; side++)
			{
				while (goalsShown[side] < sm.match.matchStats.teams[HA[side]].score)
				{
					OnGoal(side, string.Empty, sm.match.simTimeToMatchTime(time), 0);
				}
			}

			for (int side = 0; side < 2; side++)
			{
				cTeamStats stats = sm.match.matchStats.teams[HA[side]];

				List<KeyValuePair<int, float>> yellows = new List<KeyValuePair<int, float>>();
				foreach (KeyValuePair<int, List<float>> kvp in stats.ycInfo)
				{
					foreach (float t in kvp.Value)
					{
						yellows.Add(new KeyValuePair<int, float>(kvp.Key, t));
					}
				}
				yellows = yellows.OrderBy(y => y.Value).ToList();
				for (int i = knownYellows[side]; i < yellows.Count; i++)
				{
					OnCard(side, yellows[i].Key, yellows[i].Value, false);
				}
				knownYellows[side] = yellows.Count;

				for (int i = knownReds[side]; i < stats.rcIDs.Count; i++)
				{
					int num = stats.rcIDs[i];
					OnCard(side, num, stats.rcInfo[num], true);
				}
				knownReds[side] = stats.rcIDs.Count;

				for (int i = knownSubs[side]; i < stats.sub.Count; i++)
				{
					BeginSkipReason(SkipReason.SUB, time + SUB_STOPPAGE_TIME);
				}
				knownSubs[side] = stats.sub.Count;
			}
		}

		static int EventMinute(float seconds)
		{
			return (int)Mathf.Ceil(seconds / 60f);
		}

		string PlayerName(int side, int num)
		{
			SeFixtureInfo.SePlayerInfo[] players = side == 0 ? seFixInfo.fixtureInfo.home.players : seFixInfo.fixtureInfo.away.players;
			return num > 0 && num < players.Length && players[num] != null ? players[num].surName : string.Empty;
		}

		/// <summary>
		/// A goal for the side: the sounds, the overview's scorers, the latest-scores feed and the
		/// live table. The name is the scorer's (for an own goal the defender's), or empty.
		/// </summary>
		void OnGoal(int side, string name, float when, int type)
		{
			goalsShown[side]++;
			// The score this goal made (goals are handled in time order).
			int homeGoals = goalsShown[0];
			int awayGoals = goalsShown[1];
			int minute = EventMinute(when);
			string suffix = type == 1 ? " (" + Translation.GetText("p") + ")" : (type == 4 ? " (" + Translation.GetText("player-own-goals") + ")" : string.Empty);

			PlaySound(SND_GOAL);
			PlaySound(SND_ROAR);
			BeginSkipReason(SkipReason.GOAL_CELEBRATION, time + GOAL_CELEBRATION_TIME);

			string line = (name.Length > 0 ? name + suffix + " " : string.Empty) + minute + "'";
			if (side == 0)
			{
				homeScorersText += (homeScorersText.Length > 0 ? "\n" : string.Empty) + line;
				overviewScreen.transform.Find("Goalscorers/HomeScorers").GetComponent<Text>().text = homeScorersText;
			}
			else
			{
				awayScorersText += (awayScorersText.Length > 0 ? "\n" : string.Empty) + line;
				overviewScreen.transform.Find("Goalscorers/AwayScorers").GetComponent<Text>().text = awayScorersText;
			}

			LiveScoresOutput e = NewOwnMatchEvent(side, name, minute, true);
			e.type = type;
			e.homeScore = homeGoals;
			e.awayScore = awayGoals;
			AddOwnMatchEvent(e);

			short homeID = seFixInfo.fixtureInfo.home.clubDataID;
			short awayID = seFixInfo.fixtureInfo.away.clubDataID;
			SetLiveTableScore(homeID, homeGoals, awayGoals);
			SetLiveTableScore(awayID, awayGoals, homeGoals);
			RedrawLiveTable(homeID, awayID, -1);
		}

		void OnCard(int side, int num, float when, bool red)
		{
			refereeCardMaterial.color = red ? Color.red : Color.yellow;
			PlaySound(SND_WHISTLE);
			if (red)
			{
				AddOwnMatchEvent(NewOwnMatchEvent(side, PlayerName(side, num), EventMinute(when), false));
			}
		}

		LiveScoresOutput NewOwnMatchEvent(int side, string playerName, int minute, bool goalEvent)
		{
			LiveScoresOutput e = new LiveScoresOutput();
			e.homeClubID = seFixInfo.fixtureInfo.home.clubDataID;
			e.awayClubID = seFixInfo.fixtureInfo.away.clubDataID;
			e.homeClubName = seFixInfo.fixtureInfo.home.name;
			e.awayClubName = seFixInfo.fixtureInfo.away.name;
			e.homeScore = sm.match.matchStats.teams["home"].score;
			e.awayScore = sm.match.matchStats.teams["away"].score;
			e.goalEvent = goalEvent;
			e.HomeEvent = side == 0;
			e.playerName = playerName;
			e.eventTime = minute;
			return e;
		}

		/// <summary>
		/// The match's own goals and red cards join the latest-scores feed at the current place.
		/// </summary>
		void AddOwnMatchEvent(LiveScoresOutput e)
		{
			seLiveScores.Insert(liveScoresCounter, e);
			DrawLiveGoalEvent(e.eventTime);
			liveScoresCounter++;
		}

		/// <summary>
		/// The other games' events up to the current match minute.
		/// </summary>
		void ProcessLiveScores()
		{
			float clockMinutes = sm.match.simTimeToMatchTime(time) / 60f;
			while (liveScoresCounter < seLiveScores.Count && seLiveScores[liveScoresCounter].eventTime <= clockMinutes + 0.5f)
			{
				ProcessLiveScoreEvent();
			}
		}

		void ProcessLiveScoreEvent()
		{
			LiveScoresOutput e = seLiveScores[liveScoresCounter];
			DrawLiveGoalEvent(e.eventTime);
			// The board matches an event by the minute within the hour and which hour it is in, so
			// it is handed the event's own time.
			int minute = e.eventTime < 60 ? e.eventTime : e.eventTime - 60;
			float seconds = e.eventTime < 60 ? e.eventTime * 60f : e.eventTime * 60f + 1f;
			UpDateAllCurrentGamesPlayed(minute, seconds);
			int index = liveScoresCounter;
			liveScoresCounter++;
			if (e.goalEvent)
			{
				SetLiveTableScore(e.homeClubID, e.homeScore, e.awayScore);
				SetLiveTableScore(e.awayClubID, e.awayScore, e.homeScore);
				RedrawLiveTable(e.homeClubID, e.awayClubID, index);
			}
		}

		/// <summary>
		/// Half time, extra time and the kick-offs after them, from the engine's period.
		/// </summary>
		void CheckPeriods()
		{
			int period = match.currentPeriod;
			bool halfStart = match.halfStart;
			// The whistle at the end of a period and at each kick-off after a break.
			if ((period != lastPeriod && halfStart) || (lastHalfStart && !halfStart))
			{
				PlaySound(SND_WHISTLE);
			}
			lastPeriod = period;
			lastHalfStart = halfStart;

			float[] poss = { sm.match.matchStats.teams["home"].poss, sm.match.matchStats.teams["away"].poss };
			int minute = (int)(sm.match.simTimeToMatchTime(time) / 60f);
			while (possessionSamples.Count <= minute)
			{
				possessionSamples.Add(poss);
			}
		}

		void BeginSkipReason(SkipReason reason, float until)
		{
			if (currentSkip == SkipReason.NONE || currentSkip == reason)
			{
				skipReasonUntil = Mathf.Max(skipReasonUntil, until);
			}
			ShouldShowSkipButton(reason);
		}

		/// <summary>
		/// The skip button stands while a stoppage runs: a card being shown, an injury, a
		/// substitution or a goal celebration (until the next kick-off).
		/// </summary>
		void UpdateSkipReasons()
		{
			int state = match.engineState;
			refereeVisible = state == 305;
			if (quickMatch)
			{
				return;
			}
			if (state == 305)
			{
				ShouldShowSkipButton(SkipReason.REFEREE);
			}
			else
			{
				ShouldHideSkipButton(SkipReason.REFEREE);
			}
			if (state >= 401 && state <= 408)
			{
				ShouldShowSkipButton(SkipReason.PHYSIO);
			}
			else
			{
				ShouldHideSkipButton(SkipReason.PHYSIO);
			}
			if (currentSkip == SkipReason.GOAL_CELEBRATION && (time >= skipReasonUntil || state == CONST.TEAM_TALK_6))
			{
				ShouldHideSkipButton(SkipReason.GOAL_CELEBRATION);
			}
			if (currentSkip == SkipReason.SUB && time >= skipReasonUntil)
			{
				ShouldHideSkipButton(SkipReason.SUB);
			}
		}

		void UpdateScoreboard()
		{
			cTeamStats home = sm.match.matchStats.teams["home"];
			cTeamStats away = sm.match.matchStats.teams["away"];
			string hs = home.score.ToString();
			string aws = away.score.ToString();
			homeScoreText.text = hs;
			awayScoreText.text = aws;
			homeScoreOverviewText.text = hs;
			awayScoreOverviewText.text = aws;
			homeQuickScoreText.text = hs;
			awayQuickScoreText.text = aws;

			float clock = sm.match.simTimeToMatchTime(time);
			int totalSeconds = Mathf.Max(0, (int)clock);
			string clockText = (totalSeconds / 60).ToString("00") + ":" + (totalSeconds % 60).ToString("00");
			topPanel.transform.Find("ScorePanel/MatchTime").GetComponent<Text>().text = clockText;
			quickMatchScreen.transform.Find("Scores/MatchTime").GetComponent<Text>().text = clockText;

			int period = match.currentPeriod;
			bool halfStart = match.halfStart;
			topPanel.transform.Find("ScorePanel/HalfTimeString").gameObject.SetActive(!HasFinishedMatch && period == 1 && halfStart);
			topPanel.transform.Find("ScorePanel/ExtraTimeString").gameObject.SetActive(!HasFinishedMatch && period >= 2);
			topPanel.transform.Find("ScorePanel/ExtraHalfTimeString").gameObject.SetActive(!HasFinishedMatch && period == 3 && halfStart);
			topPanel.transform.Find("ScorePanel/FullTimeString").gameObject.SetActive(HasFinishedMatch);

			SeFixtureInfo.SeFixtureInfoData fi = seFixInfo.fixtureInfo;
			if (fi.isLeg2)
			{
				// Today's home side was away in the first leg.
				quickMatchScreen.transform.Find("Scores/AggrBox/AggScore").GetComponent<Text>().text = (home.score + fi.leg1AwayScore) + " - " + (away.score + fi.leg1HomeScore);
			}
			if (shootout)
			{
				quickMatchScreen.transform.Find("Scores/PensBox/PenScore").GetComponent<Text>().text = home.shootout + " - " + away.shootout;
			}
		}

		/// <summary>
		/// Puts the figures and the ball where the engine has them now. Pitch metres map to the
		/// pitch holder's frame (its position, rotation and scale at Start): engine x along the
		/// pitch, y across, z up.
		/// </summary>
		void UpdateVisuals()
		{
			float interval = Mathf.Max(0f, time - match.time);
			for (int side = 0; side < 2; side++)
			{
				cTeam team = match.teams[HA[side]];
				foreach (KeyValuePair<int, cPlayer> kvp in team.playerCache)
				{
					cPlayer player = kvp.Value;
					if (player.currentVisual == null)
					{
						continue;
					}
					Transform model = player.currentVisual.playerObject.transform;
					if (!team.players.ContainsKey(kvp.Key))
					{
						// Off the pitch: parked below it, as new figures are.
						model.position = new Vector3(0f, -100f, 0f);
						continue;
					}
					v3d pos = player.getPosition(interval);
					model.position = PitchToWorld(pos.x, pos.y, 0f);
					v3d vel = player.getVelocity(interval);
					if (vel.x * vel.x + vel.y * vel.y > 0.01f)
					{
						model.rotation = Quaternion.LookRotation(new Vector3(vel.x, 0f, vel.y));
					}
				}
			}

			v3d ballPos = match.ball.getPosition(interval);
			Vector3 ballWorld = PitchToWorld(ballPos.x, ballPos.y, ballPos.z);
			ball.transform.position = ballWorld;
			ballLookTarget.position = ballWorld;
			tvTarget.transform.position = new Vector3(ballWorld.x, 0f, ballWorld.z);
			// The nets move only while the ball is near them.
			homeGoalNetting.enabled = Mathf.Abs(ballPos.x) > 45f;
			awayGoalNetting.enabled = Mathf.Abs(ballPos.x) > 45f;
		}

		/// <summary>
		/// Starts each animation the engine queued on its player's figure once its clip must begin for
		/// the contact frame to fall on the engine's time (at once if that is past), with the foot's
		/// ball interaction for a control or a short pass. Played animations leave the queue.
		/// </summary>
		void PlayPlayerAnimations()
		{
			List<cPlayerAnimation> queue = match.playerAnimations;
			for (int i = 0; i < queue.Count; i++)
			{
				cPlayerAnimation pa = queue[i];
				if (time < pa.time - GetAnimationDelay(pa.anim, pa.power))
				{
					continue;
				}
				queue.RemoveAt(i--);
				PlayerVisuals visual = pa.player.currentVisual;
				if (visual == null)
				{
					continue;
				}
				visual.playerAnimator.Play(AnimationStateName(pa.anim, pa.power));
				if (pa.anim == PlayerAnimation.CONTROL)
				{
					visual.playerIK.TriggerInteraction(BallInteractions.InteractionType.CONTROL_BALL);
				}
				else if (pa.anim == PlayerAnimation.PASS && pa.power == 0f)
				{
					visual.playerIK.TriggerInteraction(BallInteractions.InteractionType.PASS_SHORT);
				}
			}
		}

		/// <summary>
		/// The animator's state for an animation: the clip GetAnimationDelay reads (a pass by its
		/// power), or for one without a ball contact its own name.
		/// </summary>
		static string AnimationStateName(PlayerAnimation anim, float power)
		{
			if (anim == PlayerAnimation.PASS && power != 0f)
			{
				return "PassLong";
			}
			return ANIMATION_STATES[anim];
		}

		static readonly Dictionary<PlayerAnimation, string> ANIMATION_STATES = new Dictionary<PlayerAnimation, string>
		{
			{ PlayerAnimation.SHOOT, "Shoot" },
			{ PlayerAnimation.STANDING_HEADER, "StandingHead" },
			{ PlayerAnimation.HEADER, "Header1" },
			{ PlayerAnimation.SLIDE_TACKLE, "SlideTackle" },
			{ PlayerAnimation.PASS, "PassShort" },
			{ PlayerAnimation.CONTROL, "ControlBall" },
			{ PlayerAnimation.CHEST, "ChestBall" },
			{ PlayerAnimation.TACKLE, "StandingTackle1" },
			{ PlayerAnimation.THROW_IN, "ThrowIn" },
			{ PlayerAnimation.DIVE_HIGH, "HighSaveDive" },
			{ PlayerAnimation.DIVE_MID, "MidSaveDive" },
			{ PlayerAnimation.DIVE_LOW, "LowSaveDive" },
			{ PlayerAnimation.STANDING_SAVE, "StandingSave" },
			{ PlayerAnimation.CATCH_HIGH, "CatchHigh" },
			{ PlayerAnimation.CATCH_MID, "StandingCatch" },
			{ PlayerAnimation.CATCH_LOW, "CatchLow" },
			{ PlayerAnimation.KEEPER_KICK, "KeeperKick" },
			{ PlayerAnimation.OVER_BAR, "OverBar" },
			{ PlayerAnimation.GET_UP, "GetUp" },
			{ PlayerAnimation.GET_UP_INJURED, "GetUpInjured" },
			{ PlayerAnimation.SENT_OFF, "SentOff" }
		};

		Vector3 PitchToWorld(float x, float y, float z)
		{
			return localPos + Quaternion.Euler(localEuler) * Vector3.Scale(localScale, new Vector3(x, z, y));
		}

		/// <summary>
		/// The engine's newest commentary line shows in the bar, in its side's colour, for a few
		/// seconds.
		/// </summary>
		void UpdateCommentaryBar()
		{
			List<cCommentaryRes> lines = match.commentary.lines;
			if (commentaryShown < lines.Count)
			{
				cCommentaryRes line = lines[lines.Count - 1];
				commentaryShown = lines.Count;
				Text text = commentaryBar.transform.Find("Text").GetComponent<Text>();
				text.text = line.text;
				text.color = line.colours != null && line.colours.Length > 0 ? (Color)line.colours[0] : Color.white;
				commentaryBar.alpha = 1f;
				commentaryTimer = COMMENTARY_SHOW_TIME;
			}
			if (commentaryTimer > 0f)
			{
				commentaryTimer -= Time.deltaTime;
				if (commentaryTimer <= 0f)
				{
					commentaryBar.alpha = 0f;
				}
			}
		}

		void RefreshOpenPanels()
		{
			playerStatsTimer -= Time.deltaTime;
			if (playerStatsTimer > 0f && !HasFinishedMatch)
			{
				return;
			}
			playerStatsTimer = PLAYER_STATS_REFRESH;
			if (playerStatsScreen.activeSelf)
			{
				RefreshPlayerStats();
			}
			if (overviewScreen.activeSelf)
			{
				UpdateMatchStatsView();
			}
		}

		void PlaySound(int id)
		{
			if (soundOn && id < sounds.Length && sounds[id] != null && sounds[id].clip != null)
			{
				sounds[id].PlayOneShot(sounds[id].clip);
			}
		}
	}
}
