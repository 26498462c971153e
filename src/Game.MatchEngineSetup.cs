/*
 * Prepares a fixture for the match engine and picks a man of the match afterwards. LoadFixtureToSE
 * fills the shared instance.g_fixInfo.fixtureInfo with the seed, date, stadium and attendance. It
 * then calls LoadTeamToSE once for each of instance.g_tm[0] and g_tm[1] and sets the extra-time,
 * penalty and second-leg flags from the competition type. LoadTeamToSE turns a Team into engine
 * player and instruction records, scaling attributes by morale, facility boosts and any pre-match
 * boost. FindSeMoM reads the finished fixture's per-player performance and minutes, using
 * GetGoalsFromFixtureForPlayer to break ties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.EventSystems;
using System.Linq;
using System.Security.Cryptography;
using CYBERIO_Common;
using DiscordPresenceSupport;

namespace cyberio{
public partial class Game : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Scans the first 18 lineup slots of each side, skipping slots whose player id is 0. It keeps
	/// the best performance per side among players on the pitch for at least 30 minutes. Then it
	/// picks a side from the result (score plus penalties), so a losing player wins only by
	/// outscoring the winner's best by 2 or more. Example: home wins, home best 7, away best 9, so
	/// 9 - 7 = 2 and the away player is returned. Returns 0 if no player qualified on the chosen
	/// side.
	/// </summary>
	public static int FindSeMoM(Fixture fixture){
		int team, i = 18, momid, momteam = 0, maxteam1 = 0, maxteam2 = 0, maxplayer1 = 0, maxplayer2 = 0;
		int maxGoals = 0;
		int goalsFromFixtureForPlayer = 0;
		int minutesOn = 0, timeStarted, timeFinished;
			for(team=0;team<2;team++){		
			momid=0;
          while(momid < i)
          {
            if(team==0){
            timeStarted = fixture.tm1_timestarted[momid];
            timeFinished = fixture.tm1_timefinished[momid];
            // Minutes on the pitch come from the stored start and finish times; a player who
            // started at 0 and finished at 25 has 25 and cannot be chosen.
            minutesOn = timeFinished - timeStarted;
            int MOMPlayerID = fixture.tm1_playerid[momid];
            if (MOMPlayerID == 0)
            {
              momid++;
              continue;
            }
            goalsFromFixtureForPlayer = GetGoalsFromFixtureForPlayer(fixture, MOMPlayerID);
            // A strictly higher performance always takes over, whatever the goals, and it also
            // replaces the stored goal count used for later ties.
            if (fixture.tm1_performance[momid]>maxteam1  && minutesOn >= 30){
              maxGoals = goalsFromFixtureForPlayer;
              maxteam1 = fixture.tm1_performance[momid];
              momteam=team;
              maxplayer1 = MOMPlayerID;
            }
            else if (fixture.tm1_performance[momid] == maxteam1 && minutesOn >= 30 && goalsFromFixtureForPlayer > maxGoals)
            {
              maxGoals = goalsFromFixtureForPlayer;
              maxteam1 = fixture.tm1_performance[momid];
              momteam=team;
              maxplayer1 = MOMPlayerID;
            }

            }
            else{
            timeStarted = fixture.tm2_timestarted[momid];
            timeFinished = fixture.tm2_timefinished[momid];
            minutesOn = timeFinished - timeStarted;
            int MOMPlayerID = fixture.tm2_playerid[momid];
            if (MOMPlayerID == 0)
            {
              momid++;
              continue;
            }
            goalsFromFixtureForPlayer = GetGoalsFromFixtureForPlayer(fixture, MOMPlayerID);
            if (fixture.tm2_performance[momid]>maxteam2 && minutesOn >= 30){
              maxGoals = goalsFromFixtureForPlayer;
              maxteam2 = fixture.tm2_performance[momid];
              momteam=team;
              maxplayer2 = MOMPlayerID;
            }
            else if (fixture.tm2_performance[momid] == maxteam2 && minutesOn >= 30 && goalsFromFixtureForPlayer > maxGoals)
            {
              maxGoals = goalsFromFixtureForPlayer;
              maxteam2 = fixture.tm2_performance[momid];
              momteam=team;
              maxplayer2 = MOMPlayerID;
            }
            }

            momid++;
						}
            
					}
					int rm = 0;
					// Penalty-shootout goals are added to the score, so a drawn match decided on
					// penalties still has a winner here.
					if(fixture.score[0] + fixture.pen[0] > fixture.score[1] + fixture.pen[1]){
            if (maxteam2 - maxteam1 >= 2)
              rm = maxplayer2;
            else
              rm = maxplayer1;
					}else if(fixture.score[0] + fixture.pen[0] < fixture.score[1] + fixture.pen[1]){
            if (maxteam1 - maxteam2 >= 2)
              rm = maxplayer1;
            else
              rm = maxplayer2;
					}
          else
          {
            // In a draw, home wins ties: with equal bests of 8, the home player is returned.
            if (maxteam1 >= maxteam2)
              rm = maxplayer1;
            else
              rm = maxplayer2;
						
          }
          return rm;
				}

	/// <summary>
	/// Counts entries in fixture.goal whose playerid matches, giving 0 when the list is empty or
	/// the player never scored.
	/// </summary>
	private static int GetGoalsFromFixtureForPlayer(Fixture fixture, int playerID){
		int goalCount = 0;
		for (int i = 0; i < fixture.goal.Count; i++){
			if (fixture.goal[i].playerid == playerID){
				goalCount++;
			}
		}
		return goalCount;
	}

	/// <summary>
	/// Must run after instance.g_tm[0] and g_tm[1] hold the home and away teams, since both are
	/// read here and may be reloaded in place. The flags below start false and are raised only for
	/// cup, continental and playoff fixtures.
	/// </summary>
	public static void LoadFixtureToSE(Fixture fixture, DateTime fixturetime, int fixtureseed){
		var seData = instance.g_fixInfo.fixtureInfo;
		seData.seed = fixtureseed;
		// DateTime.ToString() with no format uses the current culture, so the stored text depends
		// on the machine's locale.
		seData.date = fixturetime.ToString(); 
		int swid = fixture.stadiumid;

		seData.stadium = StadiumData.GetName(swid);
		seData.capacity = StadiumData.GetSize(swid);

		seData.attendance = fixture.attendance;
		// The team reload below only runs when live scores are enabled and neither loaded team is
		// the current user's club.
		if (Constants.LIVE_SCORES_ENABLED && instance.g_tm[0].clubid != instance.ManagedClub[instance.g_currUser].ClubID &&  instance.g_tm[1].clubid != instance.ManagedClub[instance.g_currUser].ClubID){
			int[] homeInstructionChoice = {1,1};
			int[] awayInstructionChoice = {1,1};
			bool HomeAwayInstructionChoice = false;
			homeInstructionChoice[0] = 1;
			awayInstructionChoice[0] = 1;
			homeInstructionChoice[1] = 1;
			awayInstructionChoice[1] = 1;
			if (fixture.clubid[0] == instance.ManagedClub[instance.g_currUser].ClubID || fixture.clubid[1] == instance.ManagedClub[instance.g_currUser].ClubID){
				HomeAwayInstructionChoice = false;
			} else{
				HomeAwayInstructionChoice = true;
			}
			// Each array holds one value per side, index 0 for the home team and index 1 for the
			// away team, and is passed to LoadTeam. Every element starts at 1 unless a case below
			// changes it.
			if (fixture.competitiontype == Constants.COMPETITION_TYPE_CONTINENTAL)
			{
				homeInstructionChoice[0] = 1;
				awayInstructionChoice[0] = 0;
				homeInstructionChoice[1] = 1;
				awayInstructionChoice[1] = 0;
			}
			else if (fixture.competitiontype == Constants.COMPETITION_TYPE_RANDOM_MATCH)
			{
				homeInstructionChoice[0] = 0;
				awayInstructionChoice[0] = 2;
				homeInstructionChoice[1] = 0;
				awayInstructionChoice[1] = 2;
			}
			else
			{
				var strengthHome = Team.GetStrength(fixture.clubid[0]);
				var strengthAway = Team.GetStrength(fixture.clubid[1]);
				// The strength gap must exceed 60 either way. Example: home 100 and away 170 gives
				// 160 < 170, so the home side gets 0 and the away side 1 for its first value, with
				// 1 and 2 for its second. Otherwise the values stay at 1.
				if (strengthHome + 60 < strengthAway)
				{
					homeInstructionChoice[0] = 0;
					awayInstructionChoice[0] = 1;
					homeInstructionChoice[1] = 1;
					awayInstructionChoice[1] = 2;
				}
				else if (strengthHome > strengthAway + 60)
				{
					homeInstructionChoice[0] = 1;
					awayInstructionChoice[0] = 2;
					homeInstructionChoice[1] = 0;
					awayInstructionChoice[1] = 1;
				}
			}
			
			byte averageRatingHome = Club.GetAverageRating(fixture.clubid[0]);
			byte averageRatingAway = Club.GetAverageRating(fixture.clubid[1]);
			// Each byte is promoted to int before subtracting, so the result can be negative.
			// Ratings of 70 and 65 give +5 for home and -5 for away.
			int youthCountDiffHome = averageRatingHome - averageRatingAway;
			int youthCountDiffAway = averageRatingAway - averageRatingHome;
				Team.LoadTeam(instance.g_tm[0],0,fixture.clubid[0], fixturetime, HomeAwayInstructionChoice, awayInstructionChoice[0], homeInstructionChoice[0],fixture.competitiontype, fixture.competitionid, youthCountDiffHome);
				Team.LoadTeam(instance.g_tm[1],1,fixture.clubid[1], fixturetime, HomeAwayInstructionChoice, awayInstructionChoice[1], homeInstructionChoice[1],fixture.competitiontype, fixture.competitionid, youthCountDiffAway);
			
		}
		// Both sides are converted after any reload above, so the engine sees the reloaded lineups
		// and instructions.
		seData.home = LoadTeamToSE(instance.g_tm[0],"home", fixture);
		seData.away = LoadTeamToSE(instance.g_tm[1],"away", fixture);
		seData.extraTime = false;
		seData.penalties = false;
		seData.isLeg2 = false;

		// Cup ties are single matches and always allow extra time and penalties.
		if (fixture.competitiontype == Constants.COMPETITION_TYPE_CUP){
			seData.extraTime = true;
			seData.penalties = true;
		}else if (fixture.competitiontype == Constants.COMPETITION_TYPE_CONTINENTAL){
            bool isContinentalFinal = EngineQuick.IsContinentalFinal(fixture);
            // The first-leg score is copied whenever a first-leg fixture is returned, not only
            // when isSecondLeg is set.
            var twoLeggedDetails = EngineQuick.IsContinentalSecondLeg(fixture);
			seData.isLeg2 = twoLeggedDetails.isSecondLeg;

			if(twoLeggedDetails.firstLegFix != null){
				seData.leg1HomeScore = twoLeggedDetails.firstLegFix.score[0];
				seData.leg1AwayScore = twoLeggedDetails.firstLegFix.score[1];
			}

			if(isContinentalFinal || twoLeggedDetails.isSecondLeg){
				seData.penalties = true;
				seData.extraTime = true;
			}
        }
        //Promotion and relegation playoffs
        else if (fixture.competitiontype == Constants.COMPETITION_TYPE_PROMOTION_PLAYOFF || fixture.competitiontype == Constants.COMPETITION_TYPE_RELEGATION_PLAYOFF)
        {
            List<Fixture> twoLeggedFixtures = null;
			//Promotion
            if (fixture.competitiontype == Constants.COMPETITION_TYPE_PROMOTION_PLAYOFF)
            {
                twoLeggedFixtures = instance.g_season.Schedule.GetPromotionPlayoffPlayedLegs(fixture.competitionid, fixture.clubid[0]);
            }
            //Relegation
            else
            {
                twoLeggedFixtures = instance.g_season.Schedule.GetRelegationPlayoffPlayedLegs(fixture.competitionid, fixture.clubid[0]);
            }
            // The result depends on how many legs have already been played. Two legs count as a
            // final, and one means this is the second leg, which carries the first-leg score. Zero
            // also falls to the else branch, so that match too gets extra time and penalties.
            bool isTwoLeggedFinal = twoLeggedFixtures.Count == 2;
            bool isASecondLeg = twoLeggedFixtures.Count == 1;
            seData.isLeg2 = !isTwoLeggedFinal && isASecondLeg;
            if (!isTwoLeggedFinal && isASecondLeg)
            {
                seData.leg1HomeScore = twoLeggedFixtures[0].score[0];
                seData.leg1AwayScore = twoLeggedFixtures[0].score[1];
            }
            else
            {
                seData.penalties = true;
                seData.extraTime = true;
            }
        }
		else
		{
			seData.isLeg2 = false;
		}
	}

	/// <summary>
	/// Builds one side's engine record from a loaded Team. The player and per-player instruction
	/// arrays are one longer than the lineup and filled from index 1, so index 0 stays null or 0.
	/// The engine data is shaped by whether this is the current user's club and by the homeAway
	/// text, which must be exactly "home" or "away".
	/// </summary>
	public static SeFixtureInfo.SeFixtureInfoTeamData LoadTeamToSE(Team tm, string homeAway, Fixture fixture){
		SeFixtureInfo.SeFixtureInfoTeamData info = new SeFixtureInfo.SeFixtureInfoTeamData();
		info.players = new SeFixtureInfo.SePlayerInfo[tm.lineup.Length+1];

		short clubId = tm.clubid;
		int managerId = Club.GetManagerID(clubId);
		Club club = instance.g_ClubData[clubId];
		info.clubDataID = clubId;
		info.name = Club.GetName(clubId);
		info.manager = managerId > 0 ? ManagerData.GetName(managerId) : string.Empty;
		info.kitID = club.KitID.ToString();
		info.kitIDAway = club.AwayKitID.ToString();
		info.colour = club.HomeColour1;
		info.numberColour = club.HomeColour2;
		info.colourAway = club.AwayColour1;
		info.numberColourAway = club.AwayColour2;
		// isAI is false only for the current user's club.
		info.isAI = !(clubId == instance.ManagedClub[instance.g_currUser].ClubID);
	
		
		float fitnessFacilityModifier = 1.0f;
		float fitnessConditioningFacilityModifier = 1.0f;
		float fitnessDrillsFacilityModifier = 1.0f;
		float oppFacilityDampingFactor = 1.0f;
		float oppFacilityDampingFactorGK = 1.0f;

		// The user's club gets boost multipliers, all read at home and two of them read away; an
		// AI club gets damping factors only when playing away. In every other case all five values
		// stay at 1.0.
		if (clubId == instance.ManagedClub[instance.g_currUser].ClubID){ 
			if (homeAway == "home"){
				fitnessFacilityModifier = Facilities.GetFacilityBoost(67);
				fitnessConditioningFacilityModifier = Facilities.GetFacilityBoost(68);
				fitnessDrillsFacilityModifier = Facilities.GetFacilityBoost(69);
			} else {
				fitnessConditioningFacilityModifier = Facilities.GetFacilityBoost(72);
				fitnessDrillsFacilityModifier = Facilities.GetFacilityBoost(72);
			}
		} else if (homeAway =="away"){
			// The damping is 2 minus the boost, so a boost of 1.1 gives 0.9 and scales the
			// affected attributes down by 10 percent.
			oppFacilityDampingFactor = 2 - Facilities.GetFacilityBoost(70);
			oppFacilityDampingFactorGK = 2 - Facilities.GetFacilityBoost(71);
		}
		
		for(int player = 0; player < tm.lineup.Length; player++){
			int playerId = tm.lineup[player];
			info.players[player + 1] = new SeFixtureInfo.SePlayerInfo();
			SeFixtureInfo.SePlayerInfo p = info.players[player + 1];
			p.id = playerId;
			// Lower morale widens the random range. With morale 6 the divisor is 5, so a
			// nonnegative roll gives 0 to 4 and a weighting of 6 to 10. With morale 10 the divisor
			// is 1 and the weighting is always 10.
			int MoraleWeighting = (int) (10 - instance.Random.GetRand() % (11 - Player.GetMorale(playerId, instance.CurrentDate)));
			// Maps the weighting onto 0.75 to 1.0 when the modifier is 1. A weighting of 10 gives
			// 1.0 and 6 gives 0.6 * 0.25 + 0.75 = 0.9. A modifier above 1 can push the factor past
			// 1.
			float playerMoraleFacilityDamping = (MoraleWeighting * fitnessConditioningFacilityModifier) / 10.0f * 0.25f + 0.75f;

			p.foreName = PlayerData.GetForename(playerId);
			p.surName = PlayerData.GetSurname(playerId);
			p.pos = PlayerData.GetPosition(playerId);
			p.injType = 0;
			// The foot value is used as an index, 0 to "r", 1 to "l" and 2 to "b".
			p.foot = new String[]{"r", "l", "b"}[(int)PlayerData.GetFoot(playerId)];
			p.rating = Player.GetMatchDayRating(playerId);
			p.fitness = Player.GetFitness(playerId, DateTime.MinValue);
			p.skinColour = PlayerData.GetSkinColour(playerId);
			p.hairStyle = PlayerData.GetHairStyle(playerId);
			p.hairColour = PlayerData.GetHairColour(playerId);
			p.facialHair = PlayerData.GetFacialHair(playerId);

			int Height = PlayerData.GetHeight(playerId);
			// Height and weight are set only when positive, otherwise the record keeps its
			// default. Height is divided by 100, so 185 becomes 1.85.
			if (Height > 0)
			{
				p.height = Height / 100.0f;
			}

			int Weight = PlayerData.GetWeight(playerId);
			if (Weight > 0)
			{
				p.weight = Weight;
			}


			// Pre-Match Boost
			if (!Equals(instance.matchdayBoost, null) && instance.matchdayBoost.GetSelectedPreMatchBoostPlayers().Contains(playerId))
			{
					// The rating gets half the boost amount as a percentage. A boost of 10 on a
					// rating of 80 gives 80 + (int)(80 * 0.05) = 84, capped at 99.
					float catalystBonusRating = instance.matchdayBoost.GetSelectedPreMatchBoostAmount(playerId) / 2.0f;
					const float catalystBoostRatingScale = 1;
					p.rating = p.rating + (int) ((p.rating) * ((catalystBonusRating / 100)) * catalystBoostRatingScale);
					p.rating = Math.Min(p.rating, 99);
			}
			
			var attArray = Attributes.GetAttributesForMatchEngine(playerId);
			#region Cheats
			// HACK: FORCE GAME RESULTS
			// Replaces player attributes
			if (debugForceResults != DebugForceResults.OFF){
				int managedClubId = instance.ManagedClub[0].ClubID;
				if (fixture.clubid[0] == managedClubId || fixture.clubid[1] == managedClubId) {
					bool IsManagedClub = clubId == instance.ManagedClub[instance.g_currUser].ClubID;
					switch (debugForceResults) {
						
						//WIN
						case DebugForceResults.WIN:
							for (int i = 0; i < attArray.attrs.Length; i++) {
								if (IsManagedClub)
									attArray.attrs[i] = 15; //Player
								else
									attArray.attrs[i] = 10; //AI
							}
							break;
						//LOSE
						case DebugForceResults.LOSE:
							for (int i = 0; i < attArray.attrs.Length; i++) {
								if (IsManagedClub)
									attArray.attrs[i] = 10; //Player
								else
									attArray.attrs[i] = 15; //AI
							}
							break;
					}
				}
			}
			#endregion
			// Keepers and outfield players read some of the same attribute indices for different
			// fields. For a keeper, index 12 is handling and 15 is positioning. For an outfield
			// player, 12 is positioning and 15 is finishing. Fields that do not apply to a role
			// are set to 0. Aggression, pace, strength and aerial ability are never scaled, and
			// long shots are not scaled by morale.
			p.aggression = (float) attArray.attrs[0];
			p.composure = (float) attArray.attrs[1] * oppFacilityDampingFactorGK * playerMoraleFacilityDamping;
			p.concentration = (float) attArray.attrs[2] * oppFacilityDampingFactor * playerMoraleFacilityDamping;
			p.pace = (float) attArray.attrs[4];
			p.strength = (float) attArray.attrs[5];
			p.aerialAbility = (float) attArray.attrs[6];
			p.leadership = (float) attArray.attrs[8] * playerMoraleFacilityDamping;
			p.positioning = attArray.isKeeper ? (float) attArray.attrs[15] * playerMoraleFacilityDamping : (float) attArray.attrs[12] * playerMoraleFacilityDamping;
			p.commandOfArea = attArray.isKeeper ? (float) attArray.attrs[10] * playerMoraleFacilityDamping : 0;
			p.distribution = attArray.isKeeper ? (float) attArray.attrs[11] * playerMoraleFacilityDamping * fitnessFacilityModifier: 0;
			p.handling = attArray.isKeeper ? (float) attArray.attrs[12] * playerMoraleFacilityDamping : 0;
			p.oneOnOnes = attArray.isKeeper ? (float) attArray.attrs[13] * playerMoraleFacilityDamping : 0;
			p.shotStopping = attArray.isKeeper ? (float) attArray.attrs[14] * playerMoraleFacilityDamping : 0;
			p.savingPenalties = attArray.isKeeper ? (float) attArray.attrs[16] * playerMoraleFacilityDamping : 0;
			p.flair = attArray.isKeeper ? 0 : (float) attArray.attrs[7] * playerMoraleFacilityDamping;
			p.marking = attArray.isKeeper ? 0 : (float) attArray.attrs[10] * playerMoraleFacilityDamping;
			p.tackling = attArray.isKeeper ? 0 : (float) attArray.attrs[11] * playerMoraleFacilityDamping;
			p.creativity = attArray.isKeeper ? 0 : (float) attArray.attrs[13] * playerMoraleFacilityDamping;
			p.movement = attArray.isKeeper ? 0 : (float) attArray.attrs[14] * playerMoraleFacilityDamping;
			p.finishing = attArray.isKeeper ? 0 : (float) attArray.attrs[15] * playerMoraleFacilityDamping;
			p.dribbling = attArray.isKeeper ? 0 : (float) attArray.attrs[16] * playerMoraleFacilityDamping;
			p.longshots = attArray.isKeeper ? 0 : (float) attArray.attrs[17];
			p.crossing = attArray.isKeeper ? 0 : (float) attArray.attrs[18] * playerMoraleFacilityDamping * fitnessFacilityModifier;
			p.control = attArray.isKeeper ? 0 : (float) attArray.attrs[19] * playerMoraleFacilityDamping;
			p.longPassing = attArray.isKeeper ? 0 : (float) attArray.attrs[20] * playerMoraleFacilityDamping * fitnessFacilityModifier;
			p.passing = attArray.isKeeper ? 0 : (float) attArray.attrs[21] * playerMoraleFacilityDamping * fitnessFacilityModifier;
			p.corners = attArray.isKeeper ? 0 : (float) attArray.attrs[22] * playerMoraleFacilityDamping * fitnessFacilityModifier;
			p.freekicks = attArray.isKeeper ? 0 : (float) attArray.attrs[23] * playerMoraleFacilityDamping;
			p.penalties = attArray.isKeeper ? 0 : (float) attArray.attrs[24] * playerMoraleFacilityDamping;
			p.stamina = attArray.isKeeper ? 0 : (float) attArray.attrs[25] * playerMoraleFacilityDamping * fitnessDrillsFacilityModifier;
			p.workRate = attArray.isKeeper ? 0 : (float) attArray.attrs[27] * playerMoraleFacilityDamping * fitnessDrillsFacilityModifier;
			// The same boost amount, now taken in full, multiplies every attribute after the
			// morale and facility scaling, with each capped at 20. A boost of 10 gives 1.1, so 19
			// becomes 20.9 and is capped to 20. Fields already 0 for the player's role stay 0.
			if (!Equals(instance.matchdayBoost, null) && instance.matchdayBoost.GetSelectedPreMatchBoostPlayers().Contains(playerId))
			{
					float catalystBonus = instance.matchdayBoost.GetSelectedPreMatchBoostAmount(playerId);
					const float catalystBoostBonusScale = 1;
					float bonusPercent =
						1.0f + (((catalystBonus / 100.0f) * catalystBoostBonusScale) * catalystBoostBonusScale);
					p.aggression = Math.Min(p.aggression * bonusPercent, 20);
					p.composure = Math.Min(p.composure * bonusPercent, 20);
					p.concentration = Math.Min(p.concentration * bonusPercent, 20);
					p.pace = Math.Min(p.pace * bonusPercent, 20);
					p.strength = Math.Min(p.strength * bonusPercent, 20);
					p.aerialAbility = Math.Min(p.aerialAbility * bonusPercent, 20);
					p.leadership = Math.Min(p.leadership * bonusPercent, 20);
					p.positioning = Math.Min(p.positioning * bonusPercent, 20);
					p.commandOfArea = Math.Min(p.commandOfArea * bonusPercent, 20);
					p.distribution = Math.Min(p.distribution * bonusPercent, 20);
					p.handling = Math.Min(p.handling * bonusPercent, 20);
					p.oneOnOnes = Math.Min(p.oneOnOnes * bonusPercent, 20);
					p.shotStopping = Math.Min(p.shotStopping * bonusPercent, 20);
					p.savingPenalties = Math.Min(p.savingPenalties * bonusPercent, 20);
					p.flair = Math.Min(p.flair * bonusPercent, 20);
					p.marking = Math.Min(p.marking * bonusPercent, 20);
					p.tackling = Math.Min(p.tackling * bonusPercent, 20);
					p.creativity = Math.Min(p.creativity * bonusPercent, 20);
					p.movement = Math.Min(p.movement * bonusPercent, 20);
					p.finishing = Math.Min(p.finishing * bonusPercent, 20);
					p.dribbling = Math.Min(p.dribbling * bonusPercent, 20);
					p.longshots = Math.Min(p.longshots * bonusPercent, 20);
					p.crossing = Math.Min(p.crossing * bonusPercent, 20);
					p.control = Math.Min(p.control * bonusPercent, 20);
					p.longPassing = Math.Min(p.longPassing * bonusPercent, 20);
					p.passing = Math.Min(p.passing * bonusPercent, 20);
					p.corners = Math.Min(p.corners * bonusPercent, 20);
					p.freekicks = Math.Min(p.freekicks * bonusPercent, 20);
					p.penalties = Math.Min(p.penalties * bonusPercent, 20);
					p.stamina = Math.Min(p.stamina * bonusPercent, 20);
					p.workRate = Math.Min(p.workRate * bonusPercent, 20); 
			}
		}

		info.formationID = tm.formationid;
		info.inst = new cInstructions();
		cInstructions instr = info.inst;
		instr.attackingstyle = tm.attackingstyle;
		instr.captain = tm.captain;
		instr.cornertakerleft = tm.cornertakerleft;
		instr.cornertakerright = tm.cornertakerright;
		instr.counterattack = tm.counterattack;
		instr.deadballtakerleft = tm.deadballtakerleft;
		instr.deadballtakerright = tm.deadballtakerright;
		instr.formationid = tm.formationid;
		instr.menbehindball = tm.menbehindball;
		instr.mentality = tm.mentality;
		instr.passingstyleid = tm.passingstyleid;
		instr.penaltytaker = tm.penaltytaker;
		instr.playoffside = tm.playoffside;
		instr.pressingid = tm.pressingid;
		instr.tacklingstyle = tm.tacklingstyle;
		instr.tempoid = tm.tempoid;
		instr.tightmarking = tm.tightmarking;
		instr.useplaymaker = tm.useplaymaker;
		instr.usetargetman = tm.usetargetman;
		instr.width = tm.width;
		instr.creativity = tm.creativity;
		instr.backline = tm.backline;
		instr.attforwards = tm.attforwards;
		instr.attmidfielders = tm.attmidfielders;
		instr.attwingers = tm.attwingers;
		// Per-player instructions are shifted up by one to match the player array, which starts at
		// index 1.
		instr.plyrinst = new int[tm.plyrinst.Length + 1];
		for (int i = 0; i < tm.plyrinst.Length; i++){
			instr.plyrinst[i + 1] = tm.plyrinst[i];
		}
		// Roles use a fixed 11-slot array indexed from 0, unlike the player and instruction
		// arrays.
		instr.playerRoles = new int[11];
		for (int i = 0; i < tm.playerRoles.Length; i++){
			instr.playerRoles[i] = tm.playerRoles[i];
		}
		return info;
	}
	/// <summary>
	/// Runs the three-argument overload with false as its last argument.
	/// </summary>
	public static void PostFixture(Fixture fixture, DateTime fixturetime){
		PostFixture(fixture, fixturetime, false);
	}
}
}
