using System;
using System.Collections.Generic;
using UnityEngine;
using ec2d;

namespace cyberio {
	public partial class cTeam{
		//major variables
		public const float WALK_SPEED = 4.0f;
		
		public float backpassCount;
		public int slideDribbleCount;
		public float pendingActionTime;
		public float allowTackle;

		//low level variables
		private cSoccerEngine soccerEngine;

		public string homeAway = "home";
		public int index = 0;
		public int goalDirection;

		public v2d[] formationMetres;
		public v2d[] kickOffFormation;

		//major variables
		public cInstructions inst;
		public SeFixtureInfo.SeFixtureInfoTeamData teamInfo;
		public cMovement mov;

		public int formationID;
		public v2d[] formation;
		public int numStarting;
		public int numSubs;
		public int totalPlayers;

		//fastball variables
		public float offsideTrapLine;
		public float lastFreshnessUpdate = 0;

		//player collections
		public Dictionary<int, cPlayer> playerCache;
		public Dictionary<int, cPlayer> players;
		public Dictionary<int, cPlayer> teamPos;

		//display variables
		public int charge = -1;
		public int dirIndex;
		
		public List<cChargeRule> chargeRules = new List<cChargeRule>();

		//force action parameters
		public int forceAction;
		public int forceActionPlayer;
		public int forceActionTargetPlayer;
		public int forceActionAbilityUsed;
		public v3d forceActionPos = new v3d(0, 0, 0);
		public float forceActionPower;
		public v3d forceActionCurl = new v3d(0, 0, 0);

		//member references
		public cSquad squad;
		
		public cTeam(string homeAway, SeFixtureInfo.SeFixtureInfoTeamData teamInfo, cSquad squad, cSoccerEngine soccerEngine) {
			this.soccerEngine = soccerEngine;

			this.formationMetres = new v2d[11];

			this.mov = new cMovement(this.soccerEngine);
			this.teamInfo = teamInfo;
			this.homeAway = homeAway;
			// Any homeAway value other than "away" keeps index 0.
			if (homeAway == "away") {
				this.index = 1;
			}

			this.formationID = 0;
			this.formation = null;
			this.formationMetres = null;

			this.numStarting = this.soccerEngine.matchSetup.playerSetup.starting;
			this.numSubs = this.soccerEngine.matchSetup.playerSetup.subs;
			this.totalPlayers = (this.numStarting + this.numSubs);
			// -52 is the starting line value, used until an offside line is worked out.
			this.offsideTrapLine = -52;
			this.lastFreshnessUpdate = 0;
			this.charge = -1; // not charging

			this.playerCache = new Dictionary<int, cPlayer>();
			this.players = new Dictionary<int, cPlayer>();
			this.goalDirection = +1;
			this.teamPos = new Dictionary<int, cPlayer>();

			this.dirIndex = cGameutil.convertGoalDir(this.goalDirection, 0, 1);
			for (int i = 0; i < 11; i++) {
				this.teamPosInfo[i] = new cTeamposInfo();
			}

			this.squad = squad;
		}
		
		public cTeam getOtherTeam() {
			string otherTeam = this.soccerEngine.otherTeam(this.homeAway);
			return this.soccerEngine.match.teams[otherTeam];
		}

		public cTactics fillSETacticsFromTacticObject(cTactics tactics, TacticAction tacticinfo) {
			cInstructions inst = tactics.inst;
			int[] lineUp = tactics.lineUp;

			inst.attackingstyle = tacticinfo.attackingstyle;
			inst.captain = tacticinfo.captain;
			inst.cornertakerleft = tacticinfo.cornertakerleft;
			inst.cornertakerright = tacticinfo.cornertakerright;
			inst.counterattack = tacticinfo.counterattack;
			inst.deadballtakerleft = tacticinfo.deadballtakerleft;
			inst.deadballtakerright = tacticinfo.deadballtakerright;
			inst.formationid = (byte)tacticinfo.formationid;
			inst.menbehindball = tacticinfo.menbehindball;
			inst.mentality = tacticinfo.mentality;
			inst.passingstyleid = tacticinfo.passingstyleid;
			inst.penaltytaker = tacticinfo.penaltytaker;
			inst.playoffside = tacticinfo.playoffside;
			inst.pressingid = tacticinfo.pressingid;
			inst.tacklingstyle = tacticinfo.tacklingstyle;
			inst.tempoid = tacticinfo.tempoid;
			inst.tightmarking = tacticinfo.tightmarking;
			inst.useplaymaker = tacticinfo.useplaymaker;
			inst.usetargetman = tacticinfo.usetargetman;
			inst.width = tacticinfo.width;

			inst.creativity = tacticinfo.creativity;
			inst.backline = tacticinfo.backline;
			inst.attforwards = tacticinfo.attforwards;
			inst.attmidfielders = tacticinfo.attmidfielders;
			inst.attwingers = tacticinfo.attwingers;

			int _numStarting = this.numStarting;
			int _totalPlayers = this.totalPlayers;

			// When inst.plyrinst is null, the else branch makes the array before the copy.
			if (tacticinfo.plyrinst != null) {
				if (inst.plyrinst != null) {
					for (int i = 0; i < _numStarting; i++) {
						inst.plyrinst[i] = tacticinfo.plyrinst[i];
					}
				} else {
					inst.plyrinst = new int[_numStarting + 1];
					for (int i = 0; i < _numStarting; i++) {
						inst.plyrinst[i] = tacticinfo.plyrinst[i];
					}
				}
			}

			// Same shape as the plyrinst copy above.
			if (tacticinfo.playerRoles != null) {
				if (inst.playerRoles != null) {
					for (int i = 0; i < _numStarting; i++) {
						inst.playerRoles[i] = tacticinfo.playerRoles[i];
					}
				} else {
					inst.playerRoles = new int[_numStarting];
					for (int i = 0; i < _numStarting; i++) {
						inst.playerRoles[i] = tacticinfo.playerRoles[i];
					}
				}
			}	

			if (tacticinfo.plyix != null) {
				for (int i = 0; i < _totalPlayers; i++) {
					// plyix is stored inverted: entry i holds the lineUp index whose value becomes
					// i. fillTacticObjectFromSETactics does the reverse, so the two methods
					// round-trip the lineup. Every index in plyix must be below lineUp.Length.
					lineUp[tacticinfo.plyix[i]] = i;
				}
			}

			return tactics;
		}

		public TacticInfo fillTacticObjectFromSETactics(TacticInfo tacticinfo, cTactics tactics) {
			if (tacticinfo == null) {
				return null;
			}

			cInstructions inst = tactics.inst;
			int[] lineUp = tactics.lineUp;

			tacticinfo.attackingstyle = inst.attackingstyle;
			tacticinfo.captain = inst.captain;
			tacticinfo.cornertakerleft = inst.cornertakerleft;
			tacticinfo.counterattack = inst.counterattack;
			tacticinfo.deadballtakerleft = inst.deadballtakerleft;
			tacticinfo.formationid = inst.formationid;
			tacticinfo.menbehindball = inst.menbehindball;
			tacticinfo.mentality = inst.mentality;
			tacticinfo.passingstyleid = inst.passingstyleid;
			tacticinfo.penaltytaker = inst.penaltytaker;
			tacticinfo.playoffside = inst.playoffside;
			tacticinfo.pressingid = inst.pressingid;
			tacticinfo.tacklingstyle = inst.tacklingstyle;
			tacticinfo.tempoid = inst.tempoid;
			tacticinfo.tightmarking = inst.tightmarking;
			tacticinfo.useplaymaker = inst.useplaymaker;
			tacticinfo.usetargetman = inst.usetargetman;
			tacticinfo.width = inst.width;

			tacticinfo.backline = inst.backline;
			tacticinfo.creativity = inst.creativity;
			tacticinfo.attforwards = inst.attforwards;
			tacticinfo.attmidfielders = inst.attmidfielders;
			tacticinfo.attwingers = inst.attwingers;

			int _numStarting = this.numStarting;
			int _totalPlayers = this.totalPlayers;

			cSquad squad = this.squad;

			// squad.getFitness takes a 1-based player number, so the 0-based lineup value is
			// increased by 1. The fitness value is floored to a whole number.
			for (int i = 0; i < _totalPlayers; i++) {
				int plyix = lineUp[i];
				tacticinfo.plyix[plyix] = i;
				tacticinfo.fitness[i] = (int)Math.Floor(squad.getFitness(plyix + 1));
			}

			for (int i = 0; i < _numStarting; i++) {
				int[] arr = inst.plyrinst;
				tacticinfo.plyrinst[i] = arr[i];
			}

			for (int i = 0; i < _numStarting; i++) {
				int[] arr = inst.playerRoles;
				tacticinfo.playerRoles[i] = arr[i];
			}
			return tacticinfo;
		}		
		public void DoLateMatchSubs(string team) {
			cMatch match = this.soccerEngine.match;
			TacticInfo seTacticInfo = this.soccerEngine.seController.seTacticInfo;
			cTeamStats teamStats = match.matchStats.teams[team];
			cTeamStats otherTeamStats = match.matchStats.teams[this.soccerEngine.otherTeam(team)];

			seTacticInfo.numsubsmade = teamStats.sub.Count;

			// At three or more subs this returns early, before any random thresholds are rolled or
			// any other random number is drawn.
			if (seTacticInfo.numsubsmade >= 3) {
				return;
			}

			byte scoreFor = teamStats.score;
			byte scoreAgainst = otherTeamStats.score;

			int multiHome = 0;
			TacticAction tacticinfo = this.soccerEngine.match.seController.seTacticAction;

			// set teamStats/otherTeamStats based on home/away multipliers
			if (team == "away") {
				scoreFor = otherTeamStats.score;
				scoreAgainst = teamStats.score;
				multiHome = 1;
			}

			// generate random timeout thresholds if necessary
			if (this.randomIntervals.Count == 0) {
				// These offsets are rolled only while the list is empty, so each team keeps the
				// same three thresholds for the rest of the match. Example: offsets -3, 2 and 5
				// give windows from minutes 57, 72 and 85.
				this.randomIntervals.Add(Game.instance.Random.GetRand(-5d, 4d));
				this.randomIntervals.Add(Game.instance.Random.GetRand(-5d, 5d));
				this.randomIntervals.Add(Game.instance.Random.GetRand(-4d, 6d));

				// This widens the gap between two neighbouring rolls when the first one drew late
				// and the next one drew early. Example: offsets 3 and -4 would put the marks at 63
				// and 66; adding 4 to the second moves it to 70.
				if (this.randomIntervals[0] > 2 && this.randomIntervals[1] < -3) {
					this.randomIntervals[1] += 4f;
				}

				if (this.randomIntervals[1] > 3 && this.randomIntervals[2] < -2) {
					this.randomIntervals[2] += 4f;
				}
			}

			cTactics tactics = match.getTeamTactics(team, false); 

			// scoreDiffPro stays 0 unless the branches below set it. Here it is set when an away
			// side leads, or when a home or neutral side trails, and it holds the size of that
			// goal gap.
			int scoreDiffPro = 0;

			// make a note of the max. goal difference this team has had in their favour (0 = neutral)
			if (scoreFor > scoreAgainst) {
				if (multiHome != 0) { // if we are away, negate this. we only care about drawing/winning
					scoreDiffPro = scoreFor - scoreAgainst;
				}
			} else if (scoreFor < scoreAgainst) {
				if (multiHome == 0) { // if we are at home or neutral, negate this + only care about drawing/losing
					scoreDiffPro = scoreAgainst - scoreFor;
				}
			} else {
				scoreDiffPro = 0;
			}

			// convert the sim time to match time
			float time = match.simTimeToMatchTime(this.soccerEngine.seController.time);
			TimeSpan span = TimeSpan.FromSeconds(time);

			double _rand = Game.instance.Random.GetRand(0d, 1d);
			int optimumSubCount = 0;
			int numAvailableSubs = 3 - seTacticInfo.numsubsmade;

			// Each of the three checks opens a window from that minute onward: about 60, 70 and 80
			// minutes into the match, each moved by its random offset. A sub clears the earliest
			// flag still set (the windows open in order), so each window gives at most one sub.
			if (
				(span.Hours * 60 + span.Minutes >= 60 + this.randomIntervals[0] && this.runOnce[0]) 	||
				(span.Hours * 60 + span.Minutes >= 70 + this.randomIntervals[1] && this.runOnce[1]) 	||
				(span.Hours * 60 + span.Minutes >= 80 + this.randomIntervals[2] && this.runOnce[2])
			) {
				// A gap of 3 or more gives 3 subs with 70% odds and 2 otherwise. A gap of 2 gives
				// 2 subs with 60% odds and 1 otherwise. Any other case gives 2 subs below 0.1, 1
				// sub below 0.7, and no sub for rolls of 0.7 or higher.
				if (scoreDiffPro >= 3) {
					if (_rand < 0.7f) { optimumSubCount = 3; } else { optimumSubCount = 2; }
				} else if (scoreDiffPro == 2) {
					if (_rand < 0.6f) { optimumSubCount = 2; } else { optimumSubCount = 1; }
				} else {
					if (_rand < 0.1f) { optimumSubCount = 2; } else if (_rand < 0.7f) { optimumSubCount = 1; }
				}
			}

			// cap the optimum subs at the max. remaining substitutions available
			if (optimumSubCount > numAvailableSubs) {
				optimumSubCount = numAvailableSubs;
			}

			if (optimumSubCount > 0 && seTacticInfo.numsubsmade < 3)
			{
				int worstFitPlayer = 0;
				int worstFitness = 100;

				// find worst fit (outfield) with lowest fitness, we want to sub him
				for (int i = 5; i < 11; i++) {
					if (seTacticInfo.fitness[i] < worstFitness) {
						worstFitness = seTacticInfo.fitness[i];
						worstFitPlayer = i;
					}
				}

				// find the best sub to swap with the worst fit
				int subFor = Team.GetBestSub(multiHome, worstFitPlayer);

				if (subFor != -1) {
					// This swaps the two entries of plyix. fillSETacticsFromTacticObject then
					// inverts plyix into lineUp, so this swap is the only lineup change it
					// carries.
					int temp = tacticinfo.plyix[worstFitPlayer];
					tacticinfo.plyix[worstFitPlayer] = tacticinfo.plyix[subFor];
					tacticinfo.plyix[subFor] = temp;

					this.fillSETacticsFromTacticObject(tactics, tacticinfo);
					cSquad.cChanges changes = match.setTeamTactics(tactics, team);

					this.runOnce[Array.IndexOf(this.runOnce, true)] = false;
				}
			}
		}

		public void manageAITactics(string team, int type) {
			TacticInfo seTacticInfo = this.soccerEngine.seController.seTacticInfo;
			cMatch match = this.soccerEngine.match;
			
			// if the ref has just given a card, subbing, or possession has changed, clear out the pendings so we can sub asap
			if (type == 302 || type == 303 || type == 307 || type == 406) {
				match.clearPendingTactics(team);
			}		

			cTeamStats teamStats = match.matchStats.teams[team];
			cTeamStats otherTeamStats = match.matchStats.teams[this.soccerEngine.otherTeam(team)];
			cTactics tactics = match.getTeamTactics(team, false); 

			// don't try to manage tactics if we've got current pendings
			if (!tactics.pending) {
				this.fillTacticObjectFromSETactics(seTacticInfo, tactics);

				seTacticInfo.numsubsmade = teamStats.sub.Count;
				seTacticInfo.numinj = teamStats.injIDs.Count;
				seTacticInfo.numreds = teamStats.rcIDs.Count;
				seTacticInfo.numreds_opp = otherTeamStats.rcIDs.Count;

				if (seTacticInfo.numsubsmade < 3) {
					for (int i = 0; i < seTacticInfo.numsubsmade; i++) {
						seTacticInfo.subsmade[i].plyoff = teamStats.sub[i].playerOff;
					}

					for (int i = 0; i < seTacticInfo.numinj; i++) {
						int plyix = teamStats.injIDs[i];

						// injIDs and rcIDs hold 1-based player numbers, but the tactic info
						// expects 0-based ones, hence the minus 1. Match time in seconds is
						// floored to whole minutes.
						seTacticInfo.injinfo[i].plyoff = plyix - 1;
						seTacticInfo.injinfo[i].time = (Int32)Mathf.Floor(teamStats.injInfo[plyix][0].time / 60);
					}

					for (int i = 0; i < seTacticInfo.numreds; i++) {
						int plyix = teamStats.rcIDs[i];

						seTacticInfo.redinfo[i].plyoff = plyix - 1;
						seTacticInfo.redinfo[i].time = (Int32)Mathf.Floor(teamStats.rcInfo[plyix] / 60f);
					}

					byte scoreFor = teamStats.score;
					byte scoreAgainst = otherTeamStats.score;

					// home away multiplier. 0 = neutral/home, 1 = away
					int multiHome = 0;

					// set teamStats/otherTeamStats based on home / away multipliers
					if (team == "away") {
						scoreFor = otherTeamStats.score;
						scoreAgainst = teamStats.score;
						multiHome = 1;
					}

					// match.time is in seconds, so this is whole minutes. Example: 4390 seconds
					// gives minute 73.
					int time = (Int32)Mathf.Floor(match.time / 60);

					uint changeVal = Team.ChangeTactics(time, scoreFor, scoreAgainst, multiHome);

					// A non-zero value means Team.ChangeTactics asked for a change. The new lineup
					// is sized 24 for international matches and 18 otherwise.
					if (changeVal != 0) {
						TacticAction tacticInfo = this.soccerEngine.seController.seTacticAction;
						cTactics tactics2 = new cTactics(0, null, null);

						tactics2.inst = this.squad.createInstructionData();
						tactics2.lineUp = Game.isInternational ? new int[24] : new int[18];

						this.fillSETacticsFromTacticObject(tactics2, tacticInfo);

						// Reset it to the current team, attempting to set the new tactics
						cSquad.cChanges changes = match.setTeamTactics(tactics2, team);
					}
				}
			}
		}

		// Team::initState is called with goalDirection = 1 for player 1, and player 2 has goalDirection=-1
		public void initState(int goalDirection) {
			this.setGoalDirection(goalDirection);

			int playerNum = 1;

			// The loop runs Length - 1 times, so player numbers go from 1 to Length - 1. Every
			// player goes into playerCache, but only available starters go into players and
			// teamPos, and only they are marked on the pitch.
			for (int i = 0, len = this.teamInfo.players.Length - 1; i < len; i++) {
				this.playerCache.Add(playerNum, new cPlayer(this, this.teamInfo, playerNum, this.soccerEngine));
				this.playerCache[playerNum].initState();

			    if (playerNum <= this.numStarting && this.squad.isAvailable(playerNum - 1)) {
			        this.players.Add(playerNum, this.playerCache[playerNum]);
			        this.teamPos.Add(playerNum, this.playerCache[playerNum]);
			        this.playerCache[playerNum].onPitch = true;
			    }
				playerNum += 1;
			}

			this.inst = this.squad.getCurrentInst();
			// The formation has to be set before formationToDefault, because that method reads
			// formationMetres, which setFormation is expected to fill. The kick-off layout is then
			// built from it.
			this.setFormation(this.squad.currentInst.formationid);
			this.formationToDefault();
			this.processKickOff();
            this.debugSubTime = soccerEngine.rand.Float();
		}

		// debug tactics
		private int[] debugLineup = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 16, 15, 17, 18 };
		public void debugSetTactics() {
			cMatch match = this.soccerEngine.match;

			// Int(10) + 2 picks a slot from 2 to 11. Index 0 and slot 1 are never swapped here.
			// The second pick, Int(7) + 12, comes from the bench range, 12 to 18.
			int swapper1 = this.soccerEngine.rand.Int(10) + 2; // make sure player 1 stays in goal
			int swapper2 = this.soccerEngine.rand.Int(7) + 12;
			int temp = this.debugLineup[swapper1];
			this.debugLineup[swapper1] = this.debugLineup[swapper2];
			this.debugLineup[swapper2] = temp;

			cTactics tactics = new cTactics(0, this.inst, this.debugLineup);

			cSquad.cChanges changes = match.setTeamTactics(tactics, this.homeAway);
		}

		public cTeamState saveState(cTeamState oldState = null) {
			int numPlayers = this.squad.totalPlayers;
			cPlayer player = null;
			cTeamState state = oldState;
			List<cPlayerState> players = new List<cPlayerState>();

			// The oldState argument is overwritten, so every save builds a fresh cTeamState. Only
			// players currently in the players map are saved, in ascending player number.
			state = new cTeamState();

			for (int playerNum = 1; playerNum <= numPlayers; playerNum++) {
				if (this.players.ContainsKey(playerNum)) {
					player = this.playerCache[playerNum];
					players.Add(player.saveState());
				}
			}

			state.players = players;
			state.goalDirection = this.goalDirection;
			state.charge = this.charge;
			return state;
		}

		public void loadState(cTeamState state) {
			List<cPlayerState> playerStates = state.players;
			int teamPosn = 0;

			// Both maps are rebuilt from the saved list, and every cached player is first marked
			// off the pitch. This keeps a player who was subbed off since the save from being left
			// marked on the pitch.
			this.players = new Dictionary<int, cPlayer>();
			this.teamPos = new Dictionary<int, cPlayer>();

			foreach (cPlayer value in this.playerCache.Values) {
				value.onPitch = false;
			}

			foreach (cPlayerState playerState in playerStates) {
				int playerNum = playerState.playerNum;

				this.players.Add(playerNum, this.playerCache[playerNum]);
				this.playerCache[playerNum].onPitch = true;
				this.players[playerNum].loadState(playerState);
				// teamPos is keyed by the position each player restores in loadState, so loadState
				// has to run before this line reads it.
				teamPosn = this.players[playerNum].teamPos;
				this.teamPos[teamPosn] = this.playerCache[playerNum];
			}

			this.charge = state.charge;
			this.setGoalDirection(state.goalDirection);
		}

		public void prepareNextState(float nextStateInterval) {
			cMatch match = this.soccerEngine.match;

			this.players = new Dictionary<int, cPlayer>();
			this.teamPos = new Dictionary<int, cPlayer>();

			int playerVal = 0;
			int teamPosn = 0;

			// This seems to essentially loop through the starting 11, set them up and get them primed as active players if they are on the pitch as opposed to subs.
			Dictionary<string, object> stateInfo = match.nextEngineStateInfo;
			List<int> playersOnPitch = this.squad.getPlayersOnPitch(); // use squad as the base-source for this, it contains the recent subs and which lineup we're using
			int len = playersOnPitch.Count;
			
			for (int i = 0; i < len; i++) {
				// The squad keeps 0-based indexes, while the players map and playerCache are keyed
				// by 1-based player numbers.
				playerVal = playersOnPitch[i]; // this is technically playerNum - 1
				teamPosn = this.squad.currentLineUp[playerVal] + 1;

				this.players[playerVal + 1] = this.playerCache[playerVal + 1];
				this.players[playerVal + 1].prepareNextState(nextStateInterval, teamPosn);
				this.teamPos[teamPosn] = this.playerCache[playerVal + 1];
			}

			// fastball stats update, only do this every minute
			if (this.lastFreshnessUpdate < (match.time - 60)) {
				this.lastFreshnessUpdate = match.time;

				for (int i = 0; i < len; i++) {
					playerVal = playersOnPitch[i] + 1;
					this.players[playerVal].calcFreshness();
				}
			}

			switch (match.nextEngineState) {
				case 302:
				case 303:
				case 406:
					// The player involved in the card, sending-off or injury event is primed as
					// well, even if the squad no longer lists him on the pitch. The index into
					// currentLineUp is 0-based, and the player number is 1-based.
					if ((string)stateInfo["team"] == this.homeAway) {
						teamPosn = this.squad.currentLineUp[(int)stateInfo["playerNum"] - 1] + 1;
						this.players[(int)stateInfo["playerNum"]] = this.playerCache[(int)stateInfo["playerNum"]];
						this.players[(int)stateInfo["playerNum"]].prepareNextState(nextStateInterval, teamPosn);
						this.teamPos[teamPosn] = this.playerCache[(int)stateInfo["playerNum"]];
					}
					break;
			}

			// backpassCount decays by 3% on every state step. Example: a count of 1 falls below
			// 0.5 after 23 steps.
			this.backpassCount *= 0.97f;
		}

		public int getGoalDifference() {
			cMatch match = this.soccerEngine.match;
			return match.matchStats.teams[this.homeAway].score - match.matchStats.teams[this.soccerEngine.otherTeam(this.homeAway)].score;
		}

		public void setGoalDirection(int goalDirection) {
			this.goalDirection = goalDirection;
			this.dirIndex = cGameutil.convertGoalDir(this.goalDirection, 0, 1);
		}

		public void runState() {
			this.inst = this.squad.getCurrentInst();

			// The formation is rebuilt only when the instructions hold a different formation id.
			if (this.formationID != this.inst.formationid) {
				this.setFormation(this.inst.formationid);
			}

			switch (this.soccerEngine.match.engineState) {
				case 72:
				case 73:
				case 104:
				case 110:
				case 9:
				case 204:
					this.processCornerKick();
					break;
				case 68:
				case 69:
				case 70:
				case 103:
				case 108:
				case 8:
					this.processGoalKick();
					break;
				case 60:
				case 61:
				case 71:
				case 74:
				case 12:
					this.processKeeperKick();
					break;
				case 102:
				case 107:
				case 7:
					this.processThrowIn();
					break;
				case 101:
				case 6:
					this.processKickOff();
					break;
				case 250:
				case 251:
				case 252:
					this.processLineup();
					break;
				case 62:
				case 13:
				case 1:
					this.processPlayerInControl();
					break;
				case 65:
				case 66:
				case 67:
				case 10:
				case 205:
				case 206:
					this.processFreeKick();
					break;
				case 63:
				case 64:
				case 106:
				case 112:
				case 11:
					this.processPenalty();
					break;
				case 301:
				case 302:
				case 305:
				case 306:
				case 307:
					this.processCard();
					break;
				case 401:
				case 402:
				case 403:
				case 404:
				case 405:
				case 406:
				case 407:
					this.processInjury();
					break;
				case 303:
					this.processSendingOff();
					break;
				case 500:
				case 502:
				case 503:
				case 504:
				case 505:
				case 506:
				case 507:
				case 508:
				case 509:
					this.processInstructions();
					break;
			}
		}

		public List<int> getPlayersOnPitch(List<int> ignore = null) {
			List<int> playersOnPitch = new List<int>();
			int ply;

			foreach (KeyValuePair<int, cPlayer> player in this.players) {
				ply = player.Key;
				if (ignore == null || !ignore.Contains(ply)) {
					playersOnPitch.Add(player.Key);
				}
			}

			return playersOnPitch;
		}

		public List<int> getPlayersInCircle(v3d vPos, float radius, List<int> ignore = null) {
			List<int> playersInCircle = new List<int>();
			v3d vPosPlayer = null;
			cPlayer player = null;

			foreach (KeyValuePair<int, cPlayer> allPlayer in this.teamPos) {
				player = allPlayer.Value;
				
				if (ignore != null && ignore.IndexOf(player.playerNum) != -1) {
					continue;
				}

				vPosPlayer = player.getPosition(0f);

				bool cond4 = false;
				float xyDistanceTo = v3d.xyDistanceTo(vPosPlayer, vPos);
				if (xyDistanceTo < radius && !cond4) {
					playersInCircle.Add(player.playerNum);
				}
			}

			return playersInCircle;
		}	

		public List<cPlayer> GetPlayersInCircle(v3d point, float radius) {
			float radiusSquared = radius * radius;
			List<cPlayer> playersInCircle = new List<cPlayer>();

			foreach (KeyValuePair<int, cPlayer> player in this.teamPos) {
				cPlayer value = player.Value;
				float distance = v3d.lengthSquared(v3d.sub(value.getPosition(0f), point));

				if (distance < radiusSquared) {
					playersInCircle.Add(value);
				}
			}

			return playersInCircle;
		}

		public void changeEnds() {
			this.setGoalDirection(-this.goalDirection);
		}

		public void formationToDefault() {
			this.kickOffFormation = this.formationToOwnHalf(this.formationMetres);
		}

		// form grid to relative percentage
		public void formationGridToPercentage(FormationData.FormationDataFor2DPitch formationData) {

			//this.formation is a 11 length list of v2d(56.2,35.7) type things
			float ppUnitsInWidth = 100 / formationData.numcols; //positions per unit across the number of columns
			float ppUnitsInLength = 100 / formationData.numrows; //positions per unit across the number of rows

			FormationPosData[] pos = formationData.positions;
			float y = 0;
			float x = 0;

			this.formation = new v2d[11];

			//stores raw positions imported
			List<v2d> xy = new List<v2d>(); 

			//keeps track of the "min" & "max" values for y and x (length and height)
			float minY = -1;
			float maxY = -1;
			float minX = -1;
			float maxX = -1;
			float rescaleX = 0;

			//loop through array of positions
			for (int i = 0; i < pos.Length; i++) {

				//map to 100 scale
				x = (100 - Mathf.Round((pos[i].pos[0] + 0.5f) * ppUnitsInWidth));
				y = Mathf.Round((pos[i].pos[1] + 0.5f) * ppUnitsInLength);

				//push the y starting pos back by 28
				y -= 28;
				if (y < 0) {
					y = 0;
				}

				//do some comparisons and store good stuff for the re-scale
				if (y < minY || minY == -1) { minY = y; }
				if (y > maxY || maxY == -1) { maxY = y; }
				if (x < minX || minX == -1) { minX = x; }
				if (x > maxX || maxX == -1) { maxX = x; }

				//pushes it to the xy array of things
				xy.Add(new v2d(y, x));
			}

			// Only the spread of the row values is rescaled to 0..100. If every position has the
			// same row value, maxY - minY is 0 and the scale divides by zero.
			rescaleX = 100 / (maxY - minY);

			for (int i = 0; i < xy.Count; i++) {
				this.formation[i] = new v2d(Mathf.Round(xy[i].x * rescaleX),xy[i].y);
			}
		}

		public cInterception checkInterception(v3d[] ballPoints, List<int> idxList, float timeStep, int first, float tolerance = 0.0f, List<int> ignorePlayers = null, float speed = 0f) {
			if (first < 0) {
				return new cInterception(null, -1, 0);
			}

		    cPlayer interceptedBy = null;
			float bestMiss = -100000;
		    // This is the midpoint between the first and the "first"-indexed ball points. Players
		    // within 15 m of it (225 is 15 squared) are tried first.
		    v3d midPoint = v3d.add(ballPoints[idxList[0]], ballPoints[idxList[first]], true);
		    midPoint = v3d.scale(midPoint, 0.5f);

		    List<cPlayer> closePlayers = new List <cPlayer>();
		    List<cPlayer> furtherPlayers = new List<cPlayer>();

			foreach(KeyValuePair<int, cPlayer> allPlayersPitch in teamPos) {
				cPlayer player = allPlayersPitch.Value;

				if (ignorePlayers != null && ignorePlayers.IndexOf(player.playerNum) != -1) {
					continue;
				}

				float distSq = v3d.lengthSquared(v3d.sub(player.getPosition(0), midPoint));
		        if(distSq < 225f) {
		            closePlayers.Add(player);
		        } else {
		            furtherPlayers.Add(player);
		        }
		    }

			// run through close players
			int lastIndex = closePlayers.Count - 1;
		    // A speed of 0 means each player's own max speed is used. Otherwise the given speed
		    // applies to everyone.
		    float runSpeed = speed;
			for (int i = lastIndex; i >= 0; i--) {
				cPlayer player = closePlayers[i];

				 if(speed == 0) {
				 	runSpeed = player.maxSpeed();
				 }

				 float time = player.interceptPointList(idxList, ballPoints, first, timeStep, tolerance, runSpeed);
				 // A negative time means the player could not reach the ball. The value closest to
				 // zero among these is kept and returned when nobody intercepts.
				 if(time < 0) {
					if(time > bestMiss) {
						//intercepting ball before it has arrived..
						bestMiss = time;
					}
				} else {
					// When a player intercepts, "first" is narrowed to his point. Later players
					// are then tested only for points up to it, so the earliest interceptor wins.
					first = (int)time;
					interceptedBy = player;
				}
			}

			lastIndex = furtherPlayers.Count - 1;
			for (int j = lastIndex; j >= 0; j--) {
				cPlayer player2 = furtherPlayers[j];

				if(speed == 0) {
					runSpeed = player2.maxSpeed();
				}

				float time2 = player2.interceptPointList(idxList, ballPoints, first, timeStep, tolerance, runSpeed);
				if(time2 < 0) {
					if(time2 > bestMiss) {
						// intercepting ball before it has arrived..
						bestMiss = time2;
					}
				} else {
					first = (int)time2;
					interceptedBy = player2;
				}
			}

			if(interceptedBy != null) {
				return new cInterception(interceptedBy, first, 0);
			}

			return new cInterception(null, -1, bestMiss);
		}

		public cPlayResult sliderCheckInterception(v3d[] ballPoints, List<int> idxList, float timeStep, int first, float tolerance = 0.0f) {
			// this function is used by the sliding player to intercept ball (normal players use checkInterception). Starts at "first" from the idxList

			if (first < 0) {
				return null;
			}
			
			// Only independent sliding players are considered. A result must come in under 100 to
			// count, and the lowest t wins.
			float closestTime = 100f;
			cPlayResult interceptionResult = null;

			foreach (KeyValuePair<int, cPlayer> allPlayersPitch in players) {
				cPlayer player = allPlayersPitch.Value;

				// independent = sliders too
				if (player.independent && player.indyType == indyTypes.SLIDING) {
					cPlayResult newCandidate = player.sliderInterceptPointList(idxList, ballPoints, first, timeStep, tolerance);
					if (newCandidate != null && newCandidate.t < closestTime) {
						interceptionResult = newCandidate;
						closestTime = newCandidate.t;
					}
				}
			}

			return interceptionResult;
		}

		public float findDestOffsideLine(v2d[] formation, v3d ballPos) {
			float offsideLine = ballPos.vx;

			cPlayer lowestPlayer = null;
			cPlayer secondLowestPlayer = null;
			float lowestX = 0;
			float secondLowestX = 0;
			foreach (KeyValuePair<int, cPlayer> allPlayersPitch in teamPos) {
				cPlayer current = allPlayersPitch.Value;

				float slotX = formation[current.teamPos - 1].x;
			    // This tracks the two lowest x values among the players, taken from formation
			    // slots. The second-deepest value is then kept as the line. The offside line can
			    // never lie beyond the ball: the smaller of the two is used, and the result is
			    // negated so it reads from the other team's side.
			    if(secondLowestPlayer == null || slotX < secondLowestX) {
			        if(secondLowestX < lowestX) {
			            lowestPlayer = secondLowestPlayer;
			            lowestX = secondLowestX;
			        }
			        secondLowestPlayer = current;
			        secondLowestX = slotX;
			    } else if(lowestPlayer == null || slotX < lowestX) {
			        lowestPlayer = current;
			        lowestX = slotX;
			    }
			}
			 
			lowestX = Mathf.Max(lowestX, secondLowestX);
			offsideLine = Mathf.Min(offsideLine, lowestX);
			return -offsideLine;
		}

		public float findOffsideLine() {
			cBall ball = this.soccerEngine.match.ball;
			v3d curPos = v3d.pitchPos(this.goalDirection, ball.getPosition(0f), false);
			float offsideLine = curPos.vx;

			cPlayer lowestPlayer = null;
			cPlayer secondLowestPlayer = null;
			float lowestX = 0;
			float secondLowestX = 0;
			foreach (KeyValuePair<int, cPlayer> allPlayersPitch in teamPos) {
				cPlayer current = allPlayersPitch.Value;

				// Positions are converted into this team's pitch frame, so lower x means deeper.
				// This mirrors findDestOffsideLine, but it uses live positions instead of
				// formation slots.
				curPos = v3d.pitchPos(this.goalDirection, current.getPosition(0f), false);
				if(secondLowestPlayer == null || curPos.vx < secondLowestX) {
				    if(secondLowestX < lowestX) {
				        lowestPlayer = secondLowestPlayer;
				        lowestX = secondLowestX;
				    }
				    secondLowestPlayer = current;
				    secondLowestX = curPos.vx;
				} else if(lowestPlayer == null || curPos.vx < lowestX) {
				    lowestPlayer = current;
				    lowestX = curPos.vx;
				}
			}
			 
			lowestX = Mathf.Max(lowestX, secondLowestX);
			offsideLine = Mathf.Min(offsideLine, lowestX);

			return -offsideLine;
		}

		// vulnerable to super fast pass->through player causing offside, but works well on slower passes where the player can move
		// returns null or an offside result
		public cPlayResult checkOffsideNew(cPlayer kicker, int receiverNum, string receiverTeam, float time) {
			cPlayResult result = null;

			cMatch match = this.soccerEngine.match;
			cTeam otherTeam = match.teams[this.soccerEngine.otherTeam(this.homeAway)];

			if (match.seController.debugNoOffsides || match.seController.debugKnobbleBots) {
				return result;
			}

			v3d curPos = v3d.pitchPos(this.goalDirection, kicker.getPosition(0f), false);
			// The check applies only when the receiver is on this team and is someone other than
			// the kicker.
			bool notKickerOnSameTeam = receiverTeam == this.homeAway && kicker.playerNum != receiverNum;

			if (notKickerOnSameTeam) {
				cPlayer receiver = this.players[receiverNum];
				float offsideLine = otherTeam.findOffsideLine();
				// Adding up to 1.2 m at random moves the line toward this team's attack, so close
				// calls are sometimes let go.
				offsideLine += this.soccerEngine.rand.Float() * 1.2f;

				v3d receiverPos = v3d.pitchPos(this.goalDirection, receiver.getPosition(0f), false);

				// if the receiver is in an offside position at the point the ball is first controlled, flag the offside
				if (receiverPos.vx > offsideLine) {

					//just a single projected position - essentially sets how far the ball should roll into the net after ref blows whistle
					v3d foulPos = receiver.getPosition(time);
					// The foul position is the receiver's projected position at the interception
					// time, clamped inside the pitch with a 0.5 margin.
					this.soccerEngine.match.clampToPitch(foulPos, 0.5f);

					Dictionary<string, object> engineStateInfo = new Dictionary<string, object>();
					engineStateInfo.Add("type", "offside");
					engineStateInfo.Add("t", match.time);
					engineStateInfo.Add("foulPos", foulPos);

					// fill common variables - these are passed in seController nextEngineState function to get actioned
					result = new cPlayResult();
					result.t = time;
					result.engineState = 1;
					result.engineStateInfo = engineStateInfo;

					result.teamInPlay = receiverTeam;
					result.playerOnBall = receiver.playerNum;
				}
			}

			return result;
		}

		public cClosestPlayer firstToPoint(v3d vPoint, List<int> ignore = null) {
			cPlayer runner = null;
			// A player counts only if his time beats 10000. If none does, runner is null and the
			// time returned is 10000.
			float bestTime = 10000;

			foreach (KeyValuePair<int, cPlayer> player in this.teamPos) {
				cPlayer playerVal = player.Value;
				if (ignore != null && ignore.IndexOf(playerVal.playerNum) != -1) {
					continue;
				}

				float time = playerVal.getInterceptPointTime(vPoint);

				// The comparison is strictly less than, so on a tie the first player met in
				// teamPos order is kept.
				if (time < bestTime) {
					bestTime = time;
					runner = playerVal;
				}
			}

			return new cClosestPlayer(runner, bestTime);
		}

		private cTeamposInfo[] teamPosInfo = new cTeamposInfo[11];

		//bot stuff
		private const float DIFF_WEIGHT = 8f;
		private const float DIST_WEIGHT = 1f;
		private const float VEL_WEIGHT = 2f;
		private const float GOAL_DIFF_WEIGHT = 1f;
		private const float PLAYMAKER_MODIFIER = 20f;
		private const float TARGETMAN_MODIFIER = 20f;
		private const float SIDE_WEIGHT = 10f;

		private const float PASS_ERROR_LOW = 0.2f;
		private const float PASS_ERROR_HIGH = 0.5f;

		// time step for space ball
		private const float spaceBallTimestep = 0.0666666f;
		
		// bot competency
		public bool isBot = true;

		// bot processed AI values
		public float[] longBallDist = new float[] { 
			// (x) y-axis distance behind ball, (y) weight
			// bias to long passes (1,1.5,1)
			0, -1, 15, -1, 20, 0, 25, 1, 30, 1.5f, 40, 1, 45, -1
		};

		public float[] longBallForward = new float[] { 
			// (x) x-axis difference, (y) weight
			// bias away from current player (especially valuable for forward-forward or fullback-fullback links)
			-50, -10, -10, -2, 0, 0, 10, 0, 30, 1, 50, 1, 55, -1
		};

		public float[] longBallAbsPos = new float[] {
			// (x) x-axis absolute, (y) weight
			// bias towards attacking (away from defending team's keeper)
			-53, 1, -25, 1, -20, 0, 53, 0
		};
			
		public float[] longBallSideBothFlanks = new float[] {
			// (x) y-axis distance from center of field (flanks), (y) weight
			0, 1, 15, 1, 20, 0, 35, 0, 40, 1, 100, 1
		};

		public float[] longBallSideMiddle = new float[] {
			// (x) y-axis distance from center of field (middle), (y) weight
			0, 0, 15, 0, 20, 1, 35, 1, 40, 0, 100, 0
		};

		public float[] longBallSideRightFlank = new float[] {
			// (x) y-axis distance from center of field (right flank), (y) weight
			0, 0, 60, 1, 80, 1, 100, 1
		};

		public float[] longBallSideLeftFlank = new float[] {
			// (x) y-axis distance from center of field (left flank), (y) weight
			0, 1, 20, 1, 80, 0, 100, 0
		};

		// space ball arrays
		// bias towards attacking players if team is losing already
		public float[] spaceBallGoalDiff = new float[] {
			// (x) team goal difference, (y) weight
			-60, -30, -10, 0, 0, 0, 11, 10, 60, 10
		};

		public float[] spaceBallDiff = new float[] {
			// (x) whole pitch x-axis difference (e.g. defensive players being more difficult to pass to), (y) weight
			-60, -10, 10, 0, 11, 10, 60, 10
		};

		public float[] spaceBallDist = new float[] {
			// (x) y axis distance of target from player, (y) weight
			0, -1, 10, -1, 11, 1, 30, 1, 31, -1, 45, -1
		};

		public float[] spaceBallVel = new float[] {
			// (x) x-axis velocity of target (sprinting or slow moving?), (y) weight
			-20, -10, 0, -1, 10, 1, 20, 1
		};

		public float[] spaceBallSideBothFlanks = new float[] {
			// (x) y-axis distance from center of field (flanks) bias, (y) weight
			0, 1, 15, 1, 20, 0, 35, 0, 40, 1, 100, 1
		};

		public float[] spaceBallSideMiddle = new float[] {
			// (x) y-axis distance from center of field (middle) bias, (y) weight
			0, 0, 15, 0, 20, 1, 35, 1, 40, 0, 100, 0
		};

		public float[] spaceBallSideRightFlank = new float[] {
			//(x) y-axis distance from center of field (right flank) bias, (y) weight
			0, 0, 60, 1, 80, 1, 100, 1
		};

		public float[] spaceBallSideLeftFlank = new float[] {
			// (x) y-axis distance from center of field (left flank), (y) weight
			0, 1, 20, 1, 80, 0, 100, 0
		};

		// other 
		public float[] pullDist = new float[] {
			// (x) distance difference between player nearest ball and this player
			// (y) (0-1:1-0) multiplier, weight for how much movement means they should be rewarded
			0, 1, 10, 0.75f, 18, 0.5f, 35, 0.7f, 40, 1, 100, 1
		};

		//quick random stuff
		private bool[] runOnce = new bool[] { true, true, true };
		private List<double> randomIntervals = new List<double>();

		public float debugSubTime;

		private float slideSeekTime = 0.3f;
	}
}
