/*
 * Tracks one basketball round's score, ball counts, bonus multiplier and end-of-game statistics.
 * The swish, bank and plain shot scorers each record a hit, take the per-shot value for normal or
 * money balls, add any bonus, scale by activeMultiplier, add to the inherited score and log the
 * amount under its ball type. Callers record shots taken through recordShotTaken, and the scorers
 * record hits, so getShotPct depends on both. setDefaultParams copies the *Default values into the
 * live ones, and reset refills balls from ballsMax, so calling setDefaultParams first makes a
 * changed maximum take effect.
 */
using UnityEngine;

public class BasketballGameSession : GameSession {

	//********* SCORING PARAMS
	public float pointsPerShotDefault = 2;
	public float pointsPerShotMBDefault = 3;
	public float pointsPerBankDefault = 1;
	public float pointsPerSwishDefault = 1;

	/// <summary>
	/// Live values that setDefaultParams copies the *Default fields into.
	/// </summary>
	public float pointsPerShot = 2;
	public float pointsPerShotMB = 3;
	public float pointsPerBank = 1;
	public float pointsPerSwish = 1;

	public float pointsPerBallRemain = 2;
	public float pointsPerBallRemainMB = 3;

	public int shotsPerStage = 5;
	public int shotsPerStreak = 1;

	public float pointsPerStreakDefault = 5;
	public float pointsPerStreak = 5;

	//1, 2, 3
	public float[] pointsPerBonusValue = new float[] {
		1,
		2,
		3
	};

	public float multPerBonusTier = 1;

	//********* SHOT PARAMS
	public int ballsMaxDefault = 4;
	public int ballsMax = 4;

	public int moneyballsMaxDefault = 1;
	public int moneyballsMax = 1;

	//********* CURRENT STATE
	public int stage;
	public int streak;

	public int ballsRemain;
	public int moneyballsRemain;

	/// <summary>
	/// Scales only swish, bank and plain shot points. It starts at 1, scoreBonusMultiplier adds to
	/// it, and resetMultiplier or reset puts it back to 1.
	/// </summary>
	private float activeMultiplier = 1.0f;

	//points actually gained by each money type
	public int ptsNormal;
	public int ptsMoney;

	//******** TRACKING STATS FOR GAME SUMMARY ********\\\
	//total shots taken
	public int statsShot;
	//total "money balls" taken
	public int statsShotMB;
	//total success shots
	public int statsShotHit;
	//total success "moneyballs"
	public int statsShotHitMB;
	//bonus ring hit
	public int statsBonusRingHit;
	//bonus star hit
	public int statsBonusStarHit;
	//times you made a swish
	public int statsSwishHit;
	//times you made a bank
	public int statsBankHit;
	//best streak
	public int statsStreakMax;
	//total score from "money balls"
	public float statsScoreMB;
	//total score from normal balls
	public float statsScoreNormal;

	public void setDefaultParams() {
		pointsPerShot = pointsPerShotDefault;
		pointsPerShotMB = pointsPerShotMBDefault;
		pointsPerSwish = pointsPerSwishDefault;
		pointsPerBank = pointsPerBankDefault;
		pointsPerStreak = pointsPerStreakDefault;
		ballsMax = ballsMaxDefault;
		moneyballsMax = moneyballsMaxDefault;
		// Sets the inherited round time to 120 each time, whatever value it held before.
		roundTimeDefault = 120;
		roundTime = roundTimeDefault;
	}

	/// <summary>
	/// Splits each awarded amount into the money-ball or normal-ball score total used by the game
	/// summary.
	/// </summary>
	void recordScoreAdded(float delta, bool isMoney) {
		if (isMoney) {
			statsScoreMB += delta;
		}
		else {
			statsScoreNormal += delta;
		}
	}

	public void recordShotTaken(bool isMoney) {
		if (isMoney) {
			statsShotMB ++;
		}
		else {
			statsShot ++;
		}
	}

	void recordStatShotHit(bool isMoney) {
		if (isMoney) {
			statsShotHitMB ++;
		}
		else {
			statsShotHit ++;
		}
	}

	/// <summary>
	/// Example: a normal swish at multiplier 1 gives (2 + 1) * 1 = 3 points.
	/// </summary>
	public float scoreSwish(bool isMoney) {
		recordStatShotHit(isMoney);
		statsSwishHit ++;
		float val = (isMoney) ? pointsPerShotMB : pointsPerShot;
		val += pointsPerSwish;
		val *= activeMultiplier;
		score += val;
		recordScoreAdded(val, isMoney);
		return val;
	}

	/// <summary>
	/// Each bank adds pointsPerBank before scaling. Example: a money ball with 2 banks at
	/// multiplier 2 gives (3 + 2 * 1) * 2 = 10.
	/// </summary>
	public float scoreBankShot(bool isMoney, int banks) {
		recordStatShotHit(isMoney);
		statsBankHit ++;
		float val = (isMoney) ? pointsPerShotMB : pointsPerShot;
		val += banks * pointsPerBank;
		val *= activeMultiplier;
		score += val;
		recordScoreAdded(val, isMoney);
		return val;
	}

	public float scoreShot(bool isMoney) {
		recordStatShotHit(isMoney);
		float val = (isMoney) ? pointsPerShotMB : pointsPerShot;
		val *= activeMultiplier;
		score += val;
		recordScoreAdded(val, isMoney);
		return val;
	}

	public void resetStreak() {
		streak = 0;
	}

	/// <summary>
	/// Leftover balls are paid without the multiplier and are not added to the money or normal
	/// totals. Example: 2 normal and 1 money give 2 * 2 + 3 * 1 = 7.
	/// </summary>
	public float scoreBallRemain(int normal, int money) {
		float val = this.pointsPerBallRemain * normal + this.pointsPerBallRemainMB * money;
		score += val;
		return val;
	}

	/// <summary>
	/// stage advances on every call, but points are paid only on multiples of shotsPerStage. With 5
	/// that means calls 5, 10 and 15. shotsPerStage must not be zero, since integer modulo by zero
	/// throws.
	/// </summary>
	public float scoreStage(bool isMoney) {
		stage ++;
		// The first call never pays, even when shotsPerStage is 1.
		if (stage <= 1) {
			return 0;
		}
		if ((stage % shotsPerStage) != 0) {
			return 0;
		}

		float val = pointsPerStreak;
		score += val;
		recordScoreAdded(val, isMoney);

		return val;
	}

	public float scoreBonusValue(int tier, bool isMoney) {
		statsBonusStarHit ++;
		// Tier 1 maps to index 0. Out-of-range tiers are clamped, so tier 0 pays 1 point and tier
		// 5 pays 3 with the default table.
		int index = Mathf.Clamp(tier - 1, 0, pointsPerBonusValue.Length - 1);
		float val = pointsPerBonusValue[index];
		score += val;
		recordScoreAdded(val, isMoney);
		return val;
	}

	public void scoreBonusMultiplier(int tier) {
		statsBonusRingHit ++;
		// Increases add up across hits. Example: tier 2 with multPerBonusTier 1 takes the
		// multiplier from 1 to 3.
		activeMultiplier += multPerBonusTier * tier;
	}

	public void resetMultiplier() {
		activeMultiplier = 1;
	}

	public void reset() {
		activeMultiplier = 1;

		score = 0;
		stage = 0;
		streak = 0;

		// Balls are refilled from the current maximums, not from the *Default fields.
		ballsRemain = ballsMax;
		moneyballsRemain = moneyballsMax;

		statsShot = 0;
		statsShotMB = 0;
		statsScoreNormal = 0;
		statsScoreMB = 0;
		statsShotHit = 0;
		statsShotHitMB = 0;
		statsBonusRingHit = 0;
		statsBonusStarHit = 0;
		statsSwishHit = 0;
		statsBankHit = 0;
		statsStreakMax = 0;

		ptsNormal = 0;
		ptsMoney = 0;
	}

	/// <summary>
	/// Returns a percentage from 0 to 100. With no shots it returns 0 rather than dividing by zero.
	/// Example: 3 hits from 4 shots gives 75.
	/// </summary>
	public float getShotPct(bool isMoney) {
		if (isMoney) {
			if (statsShotMB <= 0) { return 0; }
			return 100f * (float)statsShotHitMB / (float)statsShotMB;
		}
		if (statsShot <= 0) { return 0; }
		return 100f * (float)statsShotHit / (float)statsShot;
	}
}
