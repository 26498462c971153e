using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// A side's squad in the match: who plays in which slot, the instructions in force, cards,
	/// injuries, substitutions and the changes waiting for a stoppage.
	/// Squad indices are 0-based (player number - 1); slots 0..10 start (0 = keeper), the rest
	/// are the bench. currentLineUp[index] = slot; a tactics lineUp is the other way round
	/// (lineUp[slot] = index).
	/// </summary>
	public class cSquad
	{
		/// <summary>
		/// What setTactics made of a tactics change: success = accepted (instructions applied,
		/// any line-up or formation change valid), pending = line-up or formation changes queued
		/// for the next stoppage.
		/// </summary>
		public class cChanges
		{
			public bool success;
			public bool pending;
		}

		/// <summary>
		/// The queued changes as the instruction states play them: subs[0] off / subs[1] on and
		/// swaps[0] moving / swaps[1] whose place he takes (1-based player numbers, pairs by
		/// index), the new line-up (lineUp[slot] = index) and the new formation id (-1 = none).
		/// </summary>
		public class cPendingRes
		{
			public bool success;
			public List<int>[] subs = new List<int>[] { new List<int>(), new List<int>() };
			public List<int>[] swaps = new List<int>[] { new List<int>(), new List<int>() };
			public int[] lineUp;
			public int instChanges = -1;
		}

		private const int NUM_STARTING = 11;
		private const int MAX_SUBS = 3;
		// tactics line-ups are at least this long, as the manager's tactic buffers are
		private const int LINEUP_SIZE = 24;

		public bool isAI;
		public int totalPlayers;

		private cSoccerEngine soccerEngine;
		private SeFixtureInfo.SeFixtureInfoTeamData teamInfo;

		private cInstructions inst;
		private int[] slotOfPlayer;

		private int[] yellowCards;
		private bool[] sentOff;
		private bool[] injuredOff;
		private bool[] subbedOff;
		private float[] onTime;
		private float[] offTime;
		private int subsUsed;

		private cInstructions pendingInst;
		private int[] pendingLineUp;

		private cTactics liveTactics;

		private cInstructions scheduledInst;
		private int[] scheduledLineUp;
		private List<int> scheduledOff;
		private List<int> scheduledOn;
		private float scheduledTime;

		public cSquad(SeFixtureInfo.SeFixtureInfoTeamData teamInfo, cSoccerEngine soccerEngine)
		{
			this.soccerEngine = soccerEngine;
			this.teamInfo = teamInfo;
			this.isAI = teamInfo.isAI;
			this.totalPlayers = teamInfo.players == null ? 0 : Math.Max(0, teamInfo.players.Length - 1);

			this.inst = new cInstructions();
			if (teamInfo.inst != null)
			{
				this.inst.copy(teamInfo.inst);
			}
			else
			{
				this.inst.formationid = (byte)teamInfo.formationID;
			}
			if (this.inst.plyrinst == null)
			{
				this.inst.plyrinst = new int[NUM_STARTING + 1];
			}
			if (this.inst.playerRoles == null)
			{
				this.inst.playerRoles = new int[NUM_STARTING];
			}

			int n = this.totalPlayers;
			this.slotOfPlayer = new int[n];
			this.yellowCards = new int[n];
			this.sentOff = new bool[n];
			this.injuredOff = new bool[n];
			this.subbedOff = new bool[n];
			this.onTime = new float[n];
			this.offTime = new float[n];
			for (int i = 0; i < n; i++)
			{
				// the fixture lists the starters in slot order, then the bench
				this.slotOfPlayer[i] = i;
				this.onTime[i] = i < NUM_STARTING ? 0f : -1f;
				this.offTime[i] = -1f;
			}
		}

		#region LINE-UP
		/// <summary>
		/// Slot of each squad index (0-based); the changes done at a stoppage show from the time
		/// given to doPendingInstructions.
		/// </summary>
		public int[] currentLineUp
		{
			get
			{
				update();
				return slotOfPlayer;
			}
		}

		public cInstructions currentInst
		{
			get
			{
				update();
				return inst;
			}
		}

		public cInstructions getCurrentInst()
		{
			return currentInst;
		}

		/// <summary>
		/// A copy of the instructions in force, for building new tactics.
		/// </summary>
		public cInstructions createInstructionData()
		{
			update();
			cInstructions data = new cInstructions();
			data.copy(baseInst());
			return data;
		}

		/// <summary>
		/// Squad indices (0-based) of the players on the pitch, in slot order.
		/// </summary>
		public List<int> getPlayersOnPitch()
		{
			update();
			List<int> onPitch = new List<int>();
			for (int slot = 0; slot < NUM_STARTING; slot++)
			{
				int idx = playerInSlot(slotOfPlayer, slot);
				if (idx >= 0 && canPlay(idx))
				{
					onPitch.Add(idx);
				}
			}
			return onPitch;
		}

		/// <summary>
		/// Whether the player (0-based squad index) may still play: not sent off, not carried
		/// off injured, not substituted.
		/// </summary>
		public bool isAvailable(int idx)
		{
			update();
			return idx >= 0 && idx < totalPlayers && canPlay(idx);
		}

		/// <summary>
		/// Match fitness (0..100) of player playerNum (1-based): his fitness before the match,
		/// less what his minutes on the pitch have cost (more for low stamina and high work rate).
		/// </summary>
		public float getFitness(int playerNum)
		{
			int idx = playerNum - 1;
			if (idx < 0 || idx >= totalPlayers || teamInfo.players[playerNum] == null)
			{
				return 0;
			}
			update();
			SeFixtureInfo.SePlayerInfo info = teamInfo.players[playerNum];
			float fitness = info.fitness > 0 ? info.fitness : 100f;

			if (onTime[idx] >= 0)
			{
				float until = offTime[idx] >= 0 ? offTime[idx] : matchTime();
				float minutes = Math.Max(0f, until - onTime[idx]) / 60f;
				float stamina = Clamp01(info.stamina / 20f);
				float workRate = Clamp01(info.workRate / 20f);
				float perMinute = 0.14f + 0.18f * (1f - stamina) + 0.06f * workRate;
				fitness -= minutes * perMinute;
			}
			return Math.Max(0f, Math.Min(100f, fitness));
		}
		#endregion

		#region CARDS AND INJURIES
		/// <summary>
		/// Books player idx (0-based); a second booking sends him off.
		/// </summary>
		public void giveYC(int idx, float time)
		{
			if (idx < 0 || idx >= totalPlayers)
			{
				return;
			}
			yellowCards[idx]++;
			if (yellowCards[idx] >= 2)
			{
				sendOff(idx, time);
			}
		}

		/// <summary>
		/// Sends player idx (0-based) off. His slot stays empty; a sent-off keeper is covered by
		/// an outfield player at once.
		/// </summary>
		public void sendOff(int idx, float time)
		{
			if (idx < 0 || idx >= totalPlayers || sentOff[idx])
			{
				return;
			}
			update();
			sentOff[idx] = true;
			if (offTime[idx] < 0)
			{
				offTime[idx] = time;
			}
			if (slotOfPlayer[idx] == 0)
			{
				coverKeeper();
			}
		}

		/// <summary>
		/// Records an injury to player idx (0-based). One who needs the physio and then the
		/// medics is carried off and can't come back; a keeper carried off is covered at once.
		/// </summary>
		public void injure(int idx, float time, int injID, int injLen)
		{
			if (idx < 0 || idx >= totalPlayers || !canPlay(idx))
			{
				return;
			}
			update();
			cInjuries injuries = soccerEngine == null ? null : soccerEngine.injuries;
			if (injuries == null)
			{
				return;
			}
			cInjuries.cInjuredPart part = injuries.data[injID];
			if (injuries.needsPhysio(part) && injuries.needsMedics(part))
			{
				injuredOff[idx] = true;
				offTime[idx] = time;
				if (slotOfPlayer[idx] == 0)
				{
					coverKeeper();
				}
			}
		}
		#endregion

		#region TACTICS AND PENDING CHANGES
		/// <summary>
		/// The tactics as they stand, queued changes included; lineUp[slot] = index, at least
		/// LINEUP_SIZE long (the slots past the squad hold their own numbers). live: one cTactics
		/// kept by the squad whose inst is the squad's own instructions (edits apply at once) and
		/// whose lineUp and pending follow every change; otherwise a new copy.
		/// </summary>
		public cTactics getTactics(bool live)
		{
			update();
			if (live)
			{
				if (liveTactics == null)
				{
					liveTactics = new cTactics(0, inst, null);
				}
				syncLiveTactics();
				return liveTactics;
			}
			cInstructions tacticsInst = new cInstructions();
			tacticsInst.copy(pendingInst != null ? pendingInst : baseInst());
			return new cTactics(pendingLineUp != null ? 1 : 0, tacticsInst, wantedLineUp(null));
		}

		/// <summary>
		/// Takes new tactics: the instructions apply at once, except the formation; a new
		/// formation or line-up waits for a stoppage (pending). Line-up changes that move no one
		/// on the pitch (the empty slot of a man sent off) apply at once.
		/// </summary>
		public cChanges setTactics(cTactics tactics)
		{
			cChanges changes = takeTactics(tactics);
			syncLiveTactics();
			return changes;
		}

		private cChanges takeTactics(cTactics tactics)
		{
			update();
			cChanges changes = new cChanges();
			if (tactics == null)
			{
				return changes;
			}

			cInstructions current = baseInst();
			int formationID = current.formationid;
			if (tactics.inst != null)
			{
				formationID = tactics.inst.formationid;
				applyInstructions(inst, tactics.inst);
				if (scheduledInst != null)
				{
					applyInstructions(scheduledInst, tactics.inst);
				}
			}

			int[] baseLineUp = toSlotOrder(baseSlots());
			int[] newLineUp = baseLineUp;
			if (tactics.lineUp != null)
			{
				newLineUp = validLineUp(tactics.lineUp);
				if (newLineUp == null)
				{
					return changes;
				}
			}

			bool lineUpChanged = false;
			for (int slot = 0; slot < baseLineUp.Length; slot++)
			{
				if (newLineUp[slot] != baseLineUp[slot])
				{
					lineUpChanged = true;
				}
			}

			if (!lineUpChanged && formationID == current.formationid)
			{
				// nothing to wait for: earlier queued changes are dropped
				pendingLineUp = null;
				pendingInst = null;
				changes.success = true;
				return changes;
			}

			pendingLineUp = (int[])newLineUp.Clone();
			pendingInst = new cInstructions();
			pendingInst.copy(current);
			pendingInst.formationid = (byte)formationID;

			cPendingRes test = testPendingInstructions();
			if (test.success && test.subs[0].Count == 0 && test.swaps[0].Count == 0 && test.instChanges < 0)
			{
				// only empty slots move: no one walks, so it is done now
				flushScheduled();
				slotOfPlayer = toPlayerOrder(pendingLineUp);
				pendingLineUp = null;
				pendingInst = null;
				changes.success = true;
				return changes;
			}

			changes.success = test.success;
			changes.pending = true;
			return changes;
		}

		public bool hasPendingInstructions()
		{
			update();
			return pendingLineUp != null;
		}

		public void clearPendingChanges()
		{
			pendingLineUp = null;
			pendingInst = null;
			syncLiveTactics();
		}

		/// <summary>
		/// Works out what the queued changes mean on the pitch and whether they are allowed: at
		/// most MAX_SUBS substitutions, no one brought on who has played and left or been sent
		/// off, no sent-off player replaced.
		/// </summary>
		public cPendingRes testPendingInstructions()
		{
			update();
			cPendingRes res = new cPendingRes();
			int[] baseOrder = baseSlots();
			if (pendingLineUp == null)
			{
				res.lineUp = toSlotOrder(baseOrder);
				return res;
			}

			res.lineUp = (int[])pendingLineUp.Clone();
			int[] newOrder = toPlayerOrder(pendingLineUp);
			bool valid = true;

			List<int> goingOff = new List<int>();
			for (int slot = 0; slot < NUM_STARTING; slot++)
			{
				int idx = playerInSlot(baseOrder, slot);
				if (idx >= 0 && newOrder[idx] >= NUM_STARTING)
				{
					goingOff.Add(idx);
				}
			}

			for (int slot = 0; slot < NUM_STARTING; slot++)
			{
				int on = pendingLineUp[slot];
				if (baseOrder[on] < NUM_STARTING)
				{
					continue;
				}
				// the man coming on replaces the one in his new slot if that one goes off
				int off = playerInSlot(baseOrder, slot);
				if (off < 0 || !goingOff.Contains(off))
				{
					off = goingOff.Count > 0 ? goingOff[0] : -1;
				}
				if (off < 0)
				{
					valid = false;
					break;
				}
				goingOff.Remove(off);
				if (!canPlay(on) || sentOff[off] || (scheduledOff != null && scheduledOff.Contains(on)))
				{
					valid = false;
				}
				res.subs[0].Add(off + 1);
				res.subs[1].Add(on + 1);
			}

			if (subsUsed + res.subs[0].Count > MAX_SUBS)
			{
				valid = false;
			}

			for (int slot = 0; slot < NUM_STARTING; slot++)
			{
				int idx = playerInSlot(baseOrder, slot);
				if (idx < 0 || !canPlay(idx))
				{
					continue;
				}
				int newSlot = newOrder[idx];
				if (newSlot < NUM_STARTING && newSlot != slot)
				{
					int placeOf = playerInSlot(baseOrder, newSlot);
					res.swaps[0].Add(idx + 1);
					res.swaps[1].Add((placeOf >= 0 ? placeOf : idx) + 1);
				}
			}

			if (pendingInst != null && pendingInst.formationid != baseInst().formationid)
			{
				res.instChanges = pendingInst.formationid;
			}

			res.success = valid;
			return res;
		}

		/// <summary>
		/// Carries out the queued changes; they show in the line-up from match time t on (when
		/// the players' walks end). Invalid changes are dropped.
		/// </summary>
		public void doPendingInstructions(float t)
		{
			update();
			if (pendingLineUp == null)
			{
				return;
			}
			cPendingRes res = testPendingInstructions();
			if (!res.success)
			{
				clearPendingChanges();
				return;
			}

			flushScheduled();
			scheduledLineUp = pendingLineUp;
			scheduledInst = pendingInst;
			scheduledTime = t;
			scheduledOff = new List<int>();
			scheduledOn = new List<int>();
			for (int i = 0; i < res.subs[0].Count; i++)
			{
				scheduledOff.Add(res.subs[0][i] - 1);
				scheduledOn.Add(res.subs[1][i] - 1);
			}
			subsUsed += res.subs[0].Count;

			pendingLineUp = null;
			pendingInst = null;
			update();
			syncLiveTactics();
		}
		#endregion

		#region HELPERS
		private bool inMatch()
		{
			return soccerEngine != null && soccerEngine.match != null;
		}

		private float matchTime()
		{
			return inMatch() ? soccerEngine.match.time : 0f;
		}

		// applies the scheduled changes once their time has come: when the match has reached it,
		// or when the next state, the one that starts then, is already set
		private void update()
		{
			if (scheduledLineUp == null)
			{
				return;
			}
			if (!inMatch() || Math.Max(soccerEngine.match.time, soccerEngine.match.nextStateTime) >= scheduledTime - 0.001f)
			{
				flushScheduled();
			}
		}

		private void flushScheduled()
		{
			if (scheduledLineUp == null)
			{
				return;
			}
			for (int i = 0; i < scheduledOff.Count; i++)
			{
				subbedOff[scheduledOff[i]] = true;
				offTime[scheduledOff[i]] = scheduledTime;
			}
			for (int i = 0; i < scheduledOn.Count; i++)
			{
				onTime[scheduledOn[i]] = scheduledTime;
			}
			slotOfPlayer = toPlayerOrder(scheduledLineUp);
			inst.copy(scheduledInst);
			// the side's fixture data, which the match report reads, shows the formation played last
			if (teamInfo.inst != null)
			{
				teamInfo.inst.formationid = inst.formationid;
			}
			scheduledLineUp = null;
			scheduledInst = null;
			scheduledOff = null;
			scheduledOn = null;
			syncLiveTactics();
		}

		// the line-up as wanted (queued changes included), sized for the manager's buffers;
		// filled into into when it is long enough
		private int[] wantedLineUp(int[] into)
		{
			int[] lineUp = pendingLineUp != null ? pendingLineUp : toSlotOrder(baseSlots());
			int size = Math.Max(lineUp.Length, LINEUP_SIZE);
			int[] sized = into != null && into.Length >= size ? into : new int[size];
			for (int slot = 0; slot < sized.Length; slot++)
			{
				sized[slot] = slot < lineUp.Length ? lineUp[slot] : slot;
			}
			return sized;
		}

		private void syncLiveTactics()
		{
			if (liveTactics == null)
			{
				return;
			}
			liveTactics.inst = inst;
			liveTactics.lineUp = wantedLineUp(liveTactics.lineUp);
			liveTactics.pending = pendingLineUp != null;
		}

		private bool canPlay(int idx)
		{
			return !sentOff[idx] && !injuredOff[idx] && !subbedOff[idx];
		}

		// the line-up (index → slot) and instructions that new changes build on
		private int[] baseSlots()
		{
			return scheduledLineUp != null ? toPlayerOrder(scheduledLineUp) : slotOfPlayer;
		}

		private cInstructions baseInst()
		{
			return scheduledInst != null ? scheduledInst : inst;
		}

		private static int playerInSlot(int[] slots, int slot)
		{
			for (int i = 0; i < slots.Length; i++)
			{
				if (slots[i] == slot)
				{
					return i;
				}
			}
			return -1;
		}

		private int[] toSlotOrder(int[] slots)
		{
			int[] lineUp = new int[slots.Length];
			for (int i = 0; i < slots.Length; i++)
			{
				lineUp[slots[i]] = i;
			}
			return lineUp;
		}

		private int[] toPlayerOrder(int[] lineUp)
		{
			int[] slots = new int[totalPlayers];
			for (int slot = 0; slot < totalPlayers; slot++)
			{
				slots[lineUp[slot]] = slot;
			}
			return slots;
		}

		// the first totalPlayers entries are the line-up (longer arrays, the manager's buffers,
		// are cut); an entry that is out of range or repeated leaves its slot to the squad index
		// missing from the array, those taken in their present slot order. null when most
		// entries are unusable.
		private int[] validLineUp(int[] lineUp)
		{
			int n = totalPlayers;
			int[] result = new int[n];
			bool[] seen = new bool[n];
			int holes = 0;
			for (int slot = 0; slot < n; slot++)
			{
				int idx = slot < lineUp.Length ? lineUp[slot] : -1;
				if (idx < 0 || idx >= n || seen[idx])
				{
					result[slot] = -1;
					holes++;
					continue;
				}
				seen[idx] = true;
				result[slot] = idx;
			}
			if (holes * 2 > n)
			{
				return null;
			}

			int[] order = toSlotOrder(baseSlots());
			int next = 0;
			for (int slot = 0; slot < n; slot++)
			{
				if (result[slot] >= 0)
				{
					continue;
				}
				while (seen[order[next]])
				{
					next++;
				}
				result[slot] = order[next];
				seen[order[next]] = true;
			}
			return result;
		}

		// every instruction but the formation, which waits for a stoppage
		private static void applyInstructions(cInstructions target, cInstructions source)
		{
			if (target == source)
			{
				return;
			}
			byte formationID = target.formationid;
			int[] plyrinst = target.plyrinst;
			int[] playerRoles = target.playerRoles;
			target.copy(source);
			target.formationid = formationID;
			if (target.plyrinst == null)
			{
				target.plyrinst = plyrinst;
			}
			if (target.playerRoles == null)
			{
				target.playerRoles = playerRoles;
			}
		}

		// an outfield player on the pitch goes in goal when the keeper's slot is left empty
		private void coverKeeper()
		{
			flushScheduled();
			int keeper = playerInSlot(slotOfPlayer, 0);
			if (keeper >= 0 && canPlay(keeper))
			{
				return;
			}
			int best = -1;
			float bestScore = float.MinValue;
			for (int slot = 1; slot < NUM_STARTING; slot++)
			{
				int idx = playerInSlot(slotOfPlayer, slot);
				if (idx < 0 || !canPlay(idx))
				{
					continue;
				}
				SeFixtureInfo.SePlayerInfo info = teamInfo.players[idx + 1];
				float score = info == null ? 0 : (info.handling + info.shotStopping) * 10f + info.aerialAbility + info.concentration;
				if (score > bestScore)
				{
					bestScore = score;
					best = idx;
				}
			}
			if (best < 0)
			{
				return;
			}
			int bestSlot = slotOfPlayer[best];
			slotOfPlayer[best] = 0;
			if (keeper >= 0)
			{
				slotOfPlayer[keeper] = bestSlot;
			}
			clearPendingChanges();
		}

		private static float Clamp01(float v)
		{
			return v < 0 ? 0 : (v > 1 ? 1 : v);
		}
		#endregion
	}
}
