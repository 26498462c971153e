/*
 * Builds the match scene when the component starts, then creates the player, referee and physio
 * models the match engine drives. Start picks desktop or mobile UI prefabs, places them under the
 * match canvas, and widens the canvas on screens narrower than 9:16. It then reads stored speed
 * and view settings, creates the soccer engine, and binds each engine player to the visual
 * generated for its team slot. GeneratePlayerModel is called once per model and fills a
 * PlayerVisuals from a fixed child hierarchy. Later lookups by name depend on the renames and the
 * strict order of these steps.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using RootMotion.FinalIK;

namespace cyberio {
	public partial class SeController : MonoBehaviour {
		void Start() {
		    // Captured before anything else moves this object; localScale is reused below to scale
		    // the ball sprite to match the pitch holder.
		    localPos = transform.position;
		    localEuler = transform.eulerAngles;
		    localScale = transform.localScale;
            // A sleepTimeout of -1 is Unity's SleepTimeout.NeverSleep, so the device screen stays
            // on during the match.
            Application.targetFrameRate = 30;
		    Screen.sleepTimeout = -1;

            // Sets how many models each side gets; both visual arrays are sized from it, and the
            // generation loop below reads that many fixture players per team.
            NUM_PLAYERS = Game.isInternational ? 23 : 18;
            team1Players = new PlayerVisuals[NUM_PLAYERS];
		    team2Players = new PlayerVisuals[NUM_PLAYERS];

			const float DEFAULT_RATIO = 9f / 16f;
            const float TABLET_RATIO = 3f / 4f;

			// Adding this float to the int Screen.height makes the division floating point, so the
			// ratio is not truncated to zero.
			float bottomYOffset = 0;

			// Height over width, so a 1080x1920 landscape screen gives 0.5625, exactly
			// DEFAULT_RATIO, and ratioSq is 1.
			float actualRatio2 = ((Screen.height + bottomYOffset) / Screen.width);
			float ratioSq = actualRatio2 / DEFAULT_RATIO;

            // On desktop the scene's canvas is swapped for a desktop prefab that reuses its
            // camera; the old one is renamed so Find can locate it and Destroy it, and the new one
            // takes the original name so later path lookups find it.
            if (Game.isDesktop) { //Is Desktop
				matchCanvas = GameObject.Find ("OverlayCanvasMatch");
				GameObject mobileCanvas = Instantiate(Resources.Load<GameObject>("UI/Desktop/OverlayCanvasMatch_Desktop"));
				mobileCanvas.GetComponent<Canvas>().worldCamera = matchCanvas.GetComponent<Canvas>().worldCamera;
				matchCanvas.name = "OverlayCanvasMatch_Mobile";
				Destroy(GameObject.Find("OverlayCanvasMatch_Mobile"));
				matchCanvas = mobileCanvas;
				matchCanvas.name = "OverlayCanvasMatch";

				overviewScreen = Instantiate<GameObject>(Resources.Load<GameObject>("UI/Desktop/OverviewMode_Desktop"), matchCanvas.transform, false);
				playerStatsScreen = Instantiate<GameObject>(Resources.Load<GameObject>("UI/Desktop/PlayerStatsScreen_Desktop"), matchCanvas.transform, false);
				matchOverlay = Instantiate<GameObject>(Resources.Load<GameObject>("UI/Desktop/MatchOverlay_Desktop"), matchCanvas.transform, false);
				matchControls = Instantiate<GameObject>(Resources.Load<GameObject>("UI/MatchControls"), matchCanvas.transform, false);

				// The mobile tactics layout is used only when height/width exactly equals 3:4.
				if (actualRatio2 == TABLET_RATIO) {
					tacticsGameObject = Instantiate<GameObject>(Resources.Load<GameObject>("Screens/TacticsScreenMobile"), matchCanvas.transform, false);
				} else {
					tacticsGameObject = Instantiate<GameObject>(Resources.Load<GameObject>("Screens/TacticsScreen_Desktop"), matchCanvas.transform, false);
				}

				debugOptions = Instantiate<GameObject>(Resources.Load<GameObject>("DebugOptions"), matchCanvas.transform, false);
				quickMatchScreen = Instantiate<GameObject>(Resources.Load<GameObject>("Screens/QuickMatchOverlay"), matchCanvas.transform, false);
			} else { //Is Mobile
				matchCanvas = GameObject.Find("OverlayCanvasMatch");
				overviewScreen = Instantiate<GameObject>(Resources.Load<GameObject>("UI/OverviewMode"), matchCanvas.transform, false);
				playerStatsScreen = Instantiate<GameObject>(Resources.Load<GameObject>("UI/PlayerStatsScreen"), matchCanvas.transform, false);
				matchOverlay = Instantiate<GameObject>(Resources.Load<GameObject>("UI/MatchOverlay"), matchCanvas.transform, false);
				matchControls = Instantiate<GameObject>(Resources.Load<GameObject>("UI/MatchControls"), matchCanvas.transform, false);
				tacticsGameObject = Instantiate<GameObject>(Resources.Load<GameObject>("Screens/TacticsScreenMobile"), matchCanvas.transform, false);
				debugOptions = Instantiate<GameObject>(Resources.Load<GameObject>("DebugOptions"), matchCanvas.transform, false);
				quickMatchScreen = Instantiate<GameObject>(Resources.Load<GameObject>("Screens/QuickMatchOverlay"), matchCanvas.transform, false);
            }

			// Narrower than 16:9. For example, at 1080x2340 the ratio is about 0.4615 and ratioSq
			// about 0.8205, so the reference width becomes 2340 and screenMargin (2340-1920)/2 =
			// 210. Each canvas child is inset by 210 on both sides, keeping content in a 1920-wide
			// band.
			if (actualRatio2 < DEFAULT_RATIO) {
				isUltraThinScreen = true;

				screenMargin = ((1920f / ratioSq) - 1920f) / 2f;

				CanvasScaler cs = matchCanvas.GetComponent<CanvasScaler>();
				cs.referenceResolution = new Vector2(1920f / ratioSq, cs.referenceResolution.y);

				for (int i = 0; i < matchCanvas.transform.childCount; i++) {
					RectTransform rt = matchCanvas.transform.GetChild(i).GetComponent<RectTransform>();

					rt.offsetMin = new Vector2(screenMargin, rt.offsetMin.y);
					rt.offsetMax = new Vector2(-screenMargin, rt.offsetMax.y);
				}
			}

			// Click sounds go to these five screens only; matchControls and quickMatchScreen get
			// none here.
			UI.GetInstance().AddButtonClickSounds(overviewScreen);
			UI.GetInstance().AddButtonClickSounds(playerStatsScreen);
			UI.GetInstance().AddButtonClickSounds(matchOverlay);
			UI.GetInstance().AddButtonClickSounds(tacticsGameObject);
			UI.GetInstance().AddButtonClickSounds(debugOptions);

			// Instantiate appends "(Clone)" to names, so these renames are what let the
			// transform.Find paths through matchCanvas below resolve.
			overviewScreen.name = "OverviewMode";
			playerStatsScreen.name = "PlayerStatsScreen";
			matchOverlay.name = "MatchOverlay";
			tacticsGameObject.name = "TacticsScreen";
			matchControls.name = "MatchControls";
			quickMatchScreen.name = "QuickMatchScreen";

			//Turn off overlays
			overviewScreen.SetActive(false);
			tacticsGameObject.SetActive(false);
			playerStatsScreen.SetActive(false);
			quickMatchScreen.SetActive(false);

            //Scoreboard
			topPanel = matchOverlay.transform.Find("MatchDayTopPanel").gameObject;

			skipButton = topPanel.transform.Find("SkipButton").gameObject;
			skipButton.GetComponent<Button>().onClick.AddListener(()=> { SkipButtonPressed(); });

			tacticsControls = topPanel.transform.Find("TacticsControls").gameObject;
			matchControlButtons = topPanel.transform.Find("MatchControls").gameObject;

			liveTable = overviewScreen.transform.Find("statsPanel/Table").gameObject;
			statistics = overviewScreen.transform.Find("statsPanel/Stats").gameObject;
			liveScores = overviewScreen.transform.Find("statsPanel/LatestScores").gameObject;
			allGames = overviewScreen.transform.Find("statsPanel/AllGames").gameObject;

			// Puts the tactics canvas on the MatchOverview sorting layer at order 2 so it draws in
			// that layer's order.
			tacticsGameObject.GetComponent<Canvas>().sortingLayerID = SortingLayer.NameToID("MatchOverview");
			tacticsGameObject.GetComponent<Canvas>().sortingOrder = 2;

			UI.GetInstance().SetupUIMatch();

			// Both horizontal offsets are rebuilt from offsetMin.x: with the 210 margin above, the
			// left becomes 105 and the right -105, so the tactics screen keeps half the inset and
			// stays symmetric.
			RectTransform rect = tacticsGameObject.GetComponent<RectTransform>();
			Vector2 mMin = new Vector2(rect.offsetMin.x / 2f, rect.offsetMin.y);
			Vector2 mMax = new Vector2(-rect.offsetMin.x / 2f, rect.offsetMax.y);

            rect.offsetMin = mMin;
			rect.offsetMax = mMax;

            if (Game.isDesktop) {
				StartCoroutine(AdjustLast5PossesionForDesktop());
            }

			// Reached through matchOverlay by path, these land on children of the same
			// MatchDayTopPanel that topPanel holds.
			tacticsControls = matchOverlay.transform.Find("MatchDayTopPanel/TacticsControls").gameObject;
			matchControlButtons = matchOverlay.transform.Find("MatchDayTopPanel/MatchControls").gameObject;
			statsPanel = matchCanvas.transform.Find("PlayerStatsScreen/playerStatsPanel/Stats").gameObject;

            // seFixInfo must exist before SetMatchProperties and before the fixture reads that
            // follow.
            seFixInfo = new SeFixtureInfo();

			SetMatchProperties();

			// Live tables are drawn only with a running Game instance and the feature flag on; the
			// live table button stays hidden unless a league fixture or a continental group-stage
			// game turns it back on.
			if (Game.instance != null && Constants.LIVE_SCORES_ENABLED) {
				GameObject overviewScreen = matchCanvas.transform.Find("OverviewMode").gameObject;
				GameObject btn = overviewScreen.transform.Find("statsPanel/Panel/LiveTableBtn").gameObject;
				btn.SetActive(false);

				if (g_matchday_nextfix.competitiontype == (int)Fixture.CompetitionTypes.LeagueFixture) {
					AddStartGameDrawPoints();
					DrawLeagueTablesTesting(false);
					btn.SetActive(true);
				}
				else if (g_matchday_nextfix.competitiontype == Constants.COMPETITION_TYPE_CONTINENTAL) {
					// Indexes the continental competitions by the fixture's competition id; tables
					// are drawn only during the group stage, with true passed in place of the
					// league case's false.
					ContinentalComp cc = Game.instance.g_continentalCompetitions[g_matchday_nextfix.competitionid];

					if (cc.Status == ContinentalCompStatus.GroupStage) {
						AddStartGameDrawPoints();
						DrawLeagueTablesTesting(true);
						btn.SetActive(true);
					}
				}

				// Runs for every competition type once the live-score block is entered.
				DrawAllCurrentGamesPlayed();
			}

			// get references
			statsPanel = matchCanvas.transform.Find ("PlayerStatsScreen/playerStatsPanel/Stats").gameObject;
			homePlayersPanel = statsPanel.transform.Find ("HomePlayers").gameObject;
			awayPlayersPanel = statsPanel.transform.Find ("AwayPlayers").gameObject;
			homePlayerTemplate = homePlayersPanel.transform.Find ("HomePlayer").gameObject;
			homePlayerSubTemplate = homePlayersPanel.transform.Find ("HomePlayerSub").gameObject;
			awayPlayerTemplate = awayPlayersPanel.transform.Find ("AwayPlayer").gameObject;
			awayPlayerSubTemplate = awayPlayersPanel.transform.Find ("AwayPlayerSub").gameObject;

			tacticsControls.transform.Find("CancelBtn/Text").GetComponent<Text>().text = Translation.GetText("cancel");
			tacticsControls.transform.Find("ConfirmBtn/Text").GetComponent<Text>().text = Translation.GetText("confirm");

			// The home club id drives time of day, the stadium and, compared with managedClubID,
			// which side the user manages.
			short managedClufbId = seFixInfo.fixtureInfo.home.clubDataID;
			short awayClubID = seFixInfo.fixtureInfo.away.clubDataID;

			weatherController = GameObject.Find ("PitchExtras/SunRotationCorrector/Sun").GetComponent<MatchTimeOfDay>();
			weatherController.RandomiseTimeOfDay (managedClufbId);

			Transform sbHolder = topPanel.transform;
            // Fixed order: home team, away team, score panel.
            scoreboard = new CanvasGroup[3];

			scoreboard[0] = sbHolder.Find("HomeTeam").GetComponent<CanvasGroup>();
			scoreboard[1] = sbHolder.Find("AwayTeam").GetComponent<CanvasGroup>();
			scoreboard[2] = sbHolder.Find("ScorePanel").GetComponent<CanvasGroup>();

			// Found by full scene path, which on desktop resolves to the replacement canvas
			// because it took the name OverlayCanvasMatch.
			commentaryBar = GameObject.Find ("OverlayCanvasMatch/MatchOverlay/CommentryBox").GetComponent<CanvasGroup>();
            
			// On first run the current defaults are stored; afterwards the stored values replace
			// them.
			if (!PlayerPrefs.HasKey ("MatchSpeed")) {
				PlayerPrefs.SetInt ("MatchSpeed", SeController.speedLevel);
			} else {
				SeController.speedLevel = PlayerPrefs.GetInt ("MatchSpeed");
			}
			// Only when the highlight key already exists does a stored speed level of 5 force
			// highlight mode 5 and show the quick match screen; on first run that check is
			// skipped.
			if (!PlayerPrefs.HasKey ("HighlightMode_1.0.5")) {
				PlayerPrefs.SetInt ("HighlightMode_1.0.5", highlightMode);
			} else {
				if (speedLevel == 5) {
					highlightMode = 5;
					quickMatchScreen.SetActive (true);
				} else {
					highlightMode = PlayerPrefs.GetInt ("HighlightMode_1.0.5");
				}
			}

			if (!PlayerPrefs.HasKey ("MatchViewSetting")) {
				PlayerPrefs.SetInt ("MatchViewSetting", (int)currentMatchView);
			} else {
				currentMatchView = (MatchViewType)PlayerPrefs.GetInt ("MatchViewSetting");
			}
			if (!PlayerPrefs.HasKey ("HighlightViewSetting")) {
				PlayerPrefs.SetInt ("HighlightViewSetting", (int)currentHighlightView);
			} else {
				currentHighlightView = (MatchViewType)PlayerPrefs.GetInt ("HighlightViewSetting");
			}
			SetupMatchControls ();

			test = gameObject.AddComponent<ExampleClass> ();

			// One AudioSource per clip, at the same index; the sounds array must hold at least
			// clips.Length entries.
			for (int j = 0; j < clips.Length; j++) {
				sounds [j] = gameObject.AddComponent<AudioSource> ();
				sounds [j].clip = clips [j];
			}

			// The engine must exist before the tactics screen and the player binding below, both
			// of which read sm.match.
			sm = new cSoccerEngine(seed, this);
			sm.match.setController (this);
			ballRot = Quaternion.identity;
			print (this.gameObject.name);

			// "home" when the managed club is the home side, otherwise "away"; this key selects
			// the tactics and player stats shown in the tactics screen.
			homeAway = managedClufbId == managedClubID ? "home" : "away";

			debugScrollArea = debugOptions.transform.Find ("Scroll View/Viewport/Content");
			debugVarsArea = debugOptions.transform.Find ("VariableWatch/Viewport/Content");

			cTactics tactics = sm.match.getTeamTactics(homeAway, true);

			tacticsScreen = tacticsGameObject.GetComponent<TacticsScreen>();
			tacticsScreen.isMatch = true;
			tacticsScreen.tacticsMatch = tactics;
			// Stores a copy of the match instructions taken before InitTacticsScreen runs.
			tacticsScreen.originalInst.copy(tacticsScreen.tacticsMatch.inst);
			tacticsScreen.matchPlayerStats = sm.match.matchStats.teams[homeAway].playerStats;
			tacticsScreen.InitTacticsScreen();

			fixtureKitHelper = new FixtureKitHelper();
			//CLUB: Set colours
			fixtureKitHelper.SetFixtureKits(HomeColour1, HomeColour2, AwayHomeColour1, AwayHomeColour2, AwayColour1, AwayColour2);
			fixtureKitHelper.SetKitStyle(homeKitStyle, awayHomeKitStyle, awayKitStyle);	
			
			ball = Instantiate (ballPrefab);
			ball.name = "BallSprite";
			// Multiplies the prefab's own scale by this object's starting scale, component by
			// component.
			ball.transform.localScale = new Vector3(
				ball.transform.localScale.x * this.localScale.x,
				ball.transform.localScale.y * this.localScale.y,
				ball.transform.localScale.z * this.localScale.z
			);
			ballVisual = ball.transform.Find ("BallVisual");
			ballLookTarget = ball.transform.Find ("BallLookTarget");

			BallInteractions.RegisterInteractionObject(BallInteractions.InteractionType.CONTROL_BALL, ballVisual.transform.Find("Interactions/Control").GetComponent<InteractionObject>());
			BallInteractions.RegisterInteractionObject(BallInteractions.InteractionType.PASS_SHORT, ballVisual.transform.Find("Interactions/PassShort").GetComponent<InteractionObject>());

			playerGen = GameObject.Find ("PlayerGenerator").GetComponent<PlayerModelGenerator>();
			// Must be assigned before any GeneratePlayerModel call, since that method reads
			// playerGen.kitHelper for the circle colour.
			playerGen.kitHelper = fixtureKitHelper;

			int playerPosition = 0;
            bool homePlayerAway = true;
            // Fixture players are read from index 1, so visual slot i holds players[i + 1]; each
            // player list needs at least NUM_PLAYERS + 1 entries.
            for (int i = 0; i < NUM_PLAYERS; ++i) {
                playerPosition = PlayerData.GetPreferredPosition(seFixInfo.fixtureInfo.home.players[i + 1].id);
                // An even preferred position gives the outfield type and an odd one the goalkeeper
                // type, despite the variable's name.
                homePlayerAway = ((playerPosition & 1) == 0);

                GeneratePlayerModel(ref team1Players[i], seFixInfo.fixtureInfo.home.players[i + 1], homePlayerAway ? PitchPlayerType.HOME_PLAYER : PitchPlayerType.HOME_GOALKEEPER);
                team1Players[i].playerObject.name = "PlayerModelHome" + i;

                playerPosition = PlayerData.GetPreferredPosition(seFixInfo.fixtureInfo.away.players[i + 1].id);
                homePlayerAway = ((playerPosition & 1) == 0);

                GeneratePlayerModel(ref team2Players[i], seFixInfo.fixtureInfo.away.players[i + 1], homePlayerAway ? PitchPlayerType.AWAY_PLAYER : PitchPlayerType.AWAY_GOALKEEPER);
                team2Players[i].playerObject.name = "PlayerModelAway" + i;
            }

			StadiumGenerator stadiumGen = GameObject.Find ("PitchExtras").GetComponentInChildren<StadiumGenerator> (true);

			stadiumGen.GenerateStadium(managedClufbId, true, false);

			MatchBillboardController.instance.SetupBillboards ();

			GameObject.Find ("PitchExtras").GetComponentInChildren<StadiumGenerator> ().HideStandLowerLevelRoof ();

			transformHelper = new GameObject("TransformHelper");
			transformHelper.transform.SetParent(this.transform);

            transformHelper2 = new GameObject("TransformHelper2");
            transformHelper3 = new GameObject("TransformHelper3");

           // Referee and physio share fixed appearance values, as they have no fixture data.
           var refInfo = new SeFixtureInfo.SePlayerInfo { height = 1.85f, weight = 80f, hairStyle = 1, hairColour = 2, skinColour = 1, facialHair = 1 };
			GeneratePlayerModel (ref refereeVisual, refInfo, PitchPlayerType.REFEREE);
			refereeVisual.playerObject.name = "RefereeModel";

			// The card is parented to the right-hand bone of the referee rig; the path must match
			// the model's skeleton.
			refereeCardInstance = Instantiate (refereeCardPrefab, refereeVisual.playerAnimObject.transform.Find ("Root/Hips/Spine/Spine1/RightShoulder/RightArm/RightForeArm/RightHand/CardHolder"), false);
			// The material is copied and reassigned so changes to this card's material stay on
			// this instance and do not alter the prefab's shared asset.
			refereeCardMaterial = new Material (refereeCardInstance.GetComponent<MeshRenderer> ().sharedMaterial);
			refereeCardInstance.GetComponent<MeshRenderer> ().sharedMaterial = refereeCardMaterial;

			var physioInfo = new SeFixtureInfo.SePlayerInfo { height = 1.85f, weight = 80f, hairStyle = 1, hairColour = 2, skinColour = 1, facialHair = 1 };
			GeneratePlayerModel (ref physioVisual, physioInfo, PitchPlayerType.PHYSIO);
			physioVisual.playerObject.name = "PhysioModel";

			medic = Instantiate (medicPrefab);
			medic.name = "MedicSprite";
			medic.transform.SetParent (this.transform, false);
			// Moves the medic one unit left in its own space and rotates it -90 degrees about Z;
			// its night shadow follows nightMatch.
			medic.transform.Translate (Vector2.left);
			medic.transform.localRotation = Quaternion.Euler (0, 0, -90f);
			medic.transform.Find ("NightShadow").gameObject.SetActive (nightMatch);

			ballAhead = Instantiate (ballPrefab);
			ballAhead.SetActive (false);

			tvTarget = GameObject.Find ("MatchCameras/TVCamera/DirectionTarget");

			//Set goals on front
			ClothSphereColliderPair[] pairs = new ClothSphereColliderPair[] { new ClothSphereColliderPair (ballVisual.GetComponent<SphereCollider> ()) };

			// The opposition goal of the away side is the home goal, and the reverse on the next
			// line.
			homeGoalNetting = GetOppositionGoalTransform ("away", false).GetComponentInChildren<Cloth> ();
			awayGoalNetting = GetOppositionGoalTransform ("home", false).GetComponentInChildren<Cloth> ();

			homeGoalNetting.sphereColliders = pairs;
			awayGoalNetting.sphereColliders = pairs;

			homeGoalNetting.enabled = false;
			awayGoalNetting.enabled = false;

			cMatch match = sm.match;
			cPlayer player;
            string[] hAs = new string[] { "home", "away" };
            foreach(string ha in hAs) {
                cTeam team = match.teams[ha];

                // teamPos is 1-based: the visual is taken from slot teamPos - 1 and the foot from
                // fixture index teamPos, matching the i / i + 1 pairing of the generation loop.
                foreach(KeyValuePair<int, cPlayer> kvp in team.playerCache) {
                    player = kvp.Value;
                    if(ha == "home") {
                        player.currentVisual = team1Players[player.teamPos -1];
                        // The IK controller needs the player reference set before
                        // SetupIKController runs.
                        player.currentVisual.playerIK.SetPlayerReference(player);
                        player.currentVisual.playerIK.SetupIKController();
                        player.preferredFoot = cPlayer.GetPreferredFoot(seFixInfo.fixtureInfo.home.players[player.teamPos].foot);
                    } else {
                        player.currentVisual = team2Players[player.teamPos - 1];
                        player.currentVisual.playerIK.SetPlayerReference(player);
                        player.currentVisual.playerIK.SetupIKController();
                        player.preferredFoot = cPlayer.GetPreferredFoot(seFixInfo.fixtureInfo.away.players[player.teamPos].foot);
                    }
                }
            }

			match.referee.currentVisual = refereeVisual;
			match.physio.currentVisual = physioVisual;

			// These initialisers run only after every engine player, referee and physio has a
			// visual bound.
			initMatch(seFixInfo);

			InitMatchOverlay (seFixInfo);

			SetUpSideBar ();

			InitMatchStatsView (seFixInfo);

			InitPlayerStatsView (seFixInfo);

			// A different tutorial prefab is loaded when the application identifier contains this
			// value.
			if (Application.identifier.Contains("com.jallevik.sm2018")) {
				tutorial = Instantiate<GameObject> (Resources.Load<GameObject> ("UI/ChinaTutorial"), matchCanvas.transform, false);
				tutorial.name = "ChinaTutorial";
			} else {
				tutorial = Instantiate<GameObject> (Resources.Load<GameObject> ("UI/Tutorial"), matchCanvas.transform, false);
				tutorial.name = "Tutorial";
			}

			tutorialObject = tutorial.GetComponent<Tutorial> ();
			tutorialObject.InitTutorial ();

			// The tutorial advances a stage only when enabled and on its match-day part; otherwise
			// its object is hidden.
			if (tutorialObject.getEnableTutorial () && tutorialObject.isMatchDayTutorial ()) {
				tutorialObject.GotoNextStage ();
				tutorialShown = true;
			} else {
				tutorial.SetActive (false);
			}

			sm.match.commentary.SetupHomeAwayColours (fixtureKitHelper.homeColour1, fixtureKitHelper.awayColour1);

			GameObject.Find ("AudioController").GetComponent<AudioController> ().LoadBackgroundMusic (AudioController.SoundToPlay.MATCH_BACKGROUND);
			// PlayerPrefs.GetInt returns 0 for a missing key, so sound effects default to on when
			// SFX was never stored.
			if (PlayerPrefs.GetInt ("SFX") == 0) {
				soundOn = true;
			} else {
				soundOn = false;
			}

			homeScoreText = topPanel.transform.Find ("ScorePanel/HomeScore").GetComponent<Text> ();
			awayScoreText = topPanel.transform.Find ("ScorePanel/AwayScore").GetComponent<Text> ();

			homeScoreOverviewText = overviewScreen.transform.Find ("Goalscorers/Score/ScorePanel/HomeScore").GetComponent<Text> ();
			awayScoreOverviewText = overviewScreen.transform.Find ("Goalscorers/Score/ScorePanel/AwayScore").GetComponent<Text> ();

			homeQuickScoreText = quickMatchScreen.transform.Find ("Scores/HomeScore").GetComponent<Text> ();
			awayQuickScoreText = quickMatchScreen.transform.Find ("Scores/AwayScore").GetComponent<Text> ();
			quickMatchScreen.transform.Find ("Scores/AggrBox/AggText").GetComponent<Text> ().text = Translation.GetText ("aggregate-score");
			quickMatchScreen.transform.Find ("Scores/PensBox/PenText").GetComponent<Text> ().text = Translation.GetText ("penalties");

			// The aggregate box shows only on a second leg and the penalties box only when
			// shootout is set, by setting alpha to 0 rather than disabling them.
			if (!seFixInfo.fixtureInfo.isLeg2) {
				quickMatchScreen.transform.Find ("Scores/AggrBox").GetComponent<CanvasGroup> ().alpha = 0;
			}

			if (!shootout) {
				quickMatchScreen.transform.Find ("Scores/PensBox").GetComponent<CanvasGroup> ().alpha = 0;
			}

			quickMatchScreen.transform.Find ("EndContinueButton").gameObject.SetActive (false);
			// Listeners are cleared before adding one so the button triggers a single return to
			// the main menu.
			quickMatchScreen.transform.Find ("EndContinueButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
			quickMatchScreen.transform.Find ("EndContinueButton").GetComponent<Button> ().onClick.AddListener (() => {
				GameObject.Find("PitchHolder").GetComponent<SeController>().LoadBackToMainMenu();                
			});

			topPanel.transform.Find ("ScorePanel/HalfTimeString").GetComponent<Text> ().text = Translation.GetText ("mrbar-ht");
			topPanel.transform.Find ("ScorePanel/FullTimeString").GetComponent<Text> ().text = Translation.GetText ("mrbar-ft");
			topPanel.transform.Find ("ScorePanel/ExtraTimeString").GetComponent<Text> ().text = Translation.GetText ("et");
			topPanel.transform.Find ("ScorePanel/ExtraHalfTimeString").GetComponent<Text> ().text = Translation.GetText ("mrbar-ht");
			topPanel.transform.Find ("SkipButton/Text").GetComponent<Text> ().text = Translation.GetText ("skip");

			GameObject.Find ("SceneManager/CameraAnchor/GameCamera").GetComponent<Camera>().enabled=false;
			GameObject.Find ("SceneManager/CameraAnchor/GameCamera").GetComponent<AudioListener>().enabled=false;

			// Runs last, after all player visuals exist.
			CalculatePlayerAnimationDelays();
		}

        /// <summary>
        /// Creates a PlayerVisuals from the generated model, whose hierarchy must be object, then
        /// child 0 as pivot, then its child 0 holding the Animator, whose child 0 has the
        /// SkinnedMeshRenderer. Only player and goalkeeper types get an IKControl, so playerIK
        /// stays unset for referee, physio and medic, which instead have animator layers 1, 2, 3
        /// and 6 weighted to zero. The model is parked at y = -100 until placed, and a details
        /// object showing the surname and a 2D kit colour is attached at its origin. Goalkeepers
        /// turn on child 1, the physio child 2, and night matches switch the foot shadows.
        /// </summary>
        private void GeneratePlayerModel(ref PlayerVisuals visual, SeFixtureInfo.SePlayerInfo player, PitchPlayerType type) {
            visual = new PlayerVisuals();
			visual.playerHeight = player.height;
            visual.playerObject = playerGen.GeneratePlayer(player, type, visual);
            visual.playerPivot = visual.playerObject.transform.GetChild(0).gameObject;
            visual.playerAnimObject = visual.playerPivot.transform.GetChild(0).gameObject;
            visual.playerAnimator = visual.playerAnimObject.GetComponent<Animator>();
            visual.playerMesh = visual.playerAnimObject.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>();
			if (type != PitchPlayerType.PHYSIO && type != PitchPlayerType.REFEREE && type != PitchPlayerType.MEDIC) {
				visual.playerIK = visual.playerAnimObject.gameObject.AddComponent<IKControl>();
			} else {
				visual.playerAnimator.SetLayerWeight (1, 0);
				visual.playerAnimator.SetLayerWeight (2, 0);
				visual.playerAnimator.SetLayerWeight (3, 0);
				visual.playerAnimator.SetLayerWeight (6, 0);
			}
            visual.playerObject.transform.position = new Vector3(0f, -100f, 0f);

            GameObject newDetailsObj = Instantiate(playerDetailsPrefab);
            visual.playerDetails = newDetailsObj;
            visual.playerCircle = newDetailsObj.GetComponentInChildren<PlayerDetailsCircleController>();
            visual.playerCircle.SetName(player.surName);
            visual.playerCircle.Set2DColour(playerGen.kitHelper.GetColourUsingPlayerType(type)[0]);

			if (showDebugMarkings) {
				visual.playerCircle.transform.Find ("DebugPos").GetComponent<SpriteRenderer> ().enabled = true;
			}

			if (type == PitchPlayerType.HOME_GOALKEEPER || type == PitchPlayerType.AWAY_GOALKEEPER) {
				visual.playerAnimator.SetBool ("IsGoalkeeper", true);
                visual.playerAnimObject.transform.GetChild(1).gameObject.SetActive(true);
                visual.playerIK.isGoalkeeper = true;
            }

			if (type == PitchPlayerType.PHYSIO) {
				visual.playerAnimObject.transform.GetChild (2).gameObject.SetActive(true);
			}

            newDetailsObj.transform.SetParent(visual.playerObject.transform, false);
            newDetailsObj.transform.localPosition = new Vector3(0f, 0f, 0f);

			if (nightMatch) {
				visual.playerCircle.transform.Find ("FootShadow").gameObject.SetActive (false);
				visual.playerCircle.transform.Find ("NightFootShadow").gameObject.SetActive (true);
			} 
        }
    }
}
