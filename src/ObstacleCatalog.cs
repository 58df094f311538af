/*
 * Holds the obstacle set and picks a random obstacle for a column, given the ball's column and a
 * difficulty. sortByDifficulty must run first. It sorts obstacles into seven lists keyed by
 * obstacle column and ball column, then orders each list with ObstacleParent.CompareByDifficulty.
 * getRandomObstacle counts the entries whose difficulty range covers the requested level, draws an
 * index with MultiplayerModel.Random, and walks the same list again to return the matching entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObstacleCatalog : MonoBehaviour {
	
	public ObstacleParent[] obstacles;

	private List<ObstacleParent> sortedL, sortedM, sortedR, sortedL_bR, sortedM_bL, sortedM_bR, sortedR_bL;

	/// <summary>
	/// Matches spawnName ignoring case and returns the first match, or null when nothing matches.
	/// </summary>
	public ObstacleParent findByName(string name) {
		var stringComp = StringComparison.OrdinalIgnoreCase;
		for (int i = 0; i < obstacles.Length; ++i) {
			if (string.Equals(obstacles[i].spawnName, name, stringComp)) {
				return obstacles[i];
			}
		}
		return null;
	}

	public void sortByDifficulty() {
		// The lists are created once with capacity for every obstacle, and later calls clear them
		// instead.
		if (sortedL == null) {
			sortedL = new List<ObstacleParent>(this.obstacles.Length);
			sortedM = new List<ObstacleParent>(this.obstacles.Length);
			sortedR = new List<ObstacleParent>(this.obstacles.Length);

			sortedL_bR = new List<ObstacleParent>(this.obstacles.Length);
			sortedM_bL = new List<ObstacleParent>(this.obstacles.Length);
			sortedM_bR = new List<ObstacleParent>(this.obstacles.Length);
			sortedR_bL = new List<ObstacleParent>(this.obstacles.Length);
		}
		else {
			sortedL.Clear();
			sortedM.Clear();
			sortedR.Clear();

			sortedL_bR.Clear();
			sortedM_bL.Clear();
			sortedM_bR.Clear();
			sortedR_bL.Clear();
		}
		
		for (int i = 0; i < this.obstacles.Length; ++i) {
			var spawnCount = 0;
			var obs = this.obstacles[i];
			// A left obstacle always serves a ball on the right. It joins sortedL, used for any
			// other ball column, only when canSpawnAllowBallMidFromSide is set.
			if (obs.canSpawnLeft) {
				sortedL_bR.Add(obs);
				spawnCount ++;
				if (obs.canSpawnAllowBallMidFromSide) {
					sortedL.Add(obs);
					spawnCount ++;
				}
			}
			// A ball-side restriction places a mid obstacle in a single list. Otherwise it joins
			// all three mid lists.
			if (obs.canSpawnMid) {
				if (obs.canSpawnOnlyBallLeft) {
					sortedM_bL.Add(obs);
					spawnCount ++;
				}
				else if (obs.canSpawnOnlyBallRight) {
					sortedM_bR.Add(obs);
					spawnCount ++;
				}
				else {
					sortedM.Add(obs);
					sortedM_bR.Add(obs);
					sortedM_bL.Add(obs);
					spawnCount ++;
				}
			}
			if (this.obstacles[i].canSpawnRight) {
				sortedR_bL.Add(obs);
				spawnCount ++;
				if (obs.canSpawnAllowBallMidFromSide) {
					sortedR.Add(this.obstacles[i]);
					spawnCount ++;
				}
			}
			// spawnCount only drives this log of obstacles that landed in no list.
			if (spawnCount <= 0) {
				Debug.LogFormat("Obstacle {0} spawned ZERO TIMES", this.obstacles[i].name);
			}
		}
		if (this.sortedL.Count > 1) {
			this.sortedL.Sort(ObstacleParent.CompareByDifficulty);
		}
		if (this.sortedM.Count > 1) {
			this.sortedM.Sort(ObstacleParent.CompareByDifficulty);
		}
		if (this.sortedR.Count > 1) {
			this.sortedR.Sort(ObstacleParent.CompareByDifficulty);
		}

		if (this.sortedL_bR.Count > 1) {
			this.sortedL_bR.Sort(ObstacleParent.CompareByDifficulty);
		}
		if (this.sortedM_bL.Count > 1) {
			this.sortedM_bL.Sort(ObstacleParent.CompareByDifficulty);
		}
		if (this.sortedM_bR.Count > 1) {
			this.sortedM_bR.Sort(ObstacleParent.CompareByDifficulty);
		}
		if (this.sortedR_bL.Count > 1) {
			this.sortedR_bL.Sort(ObstacleParent.CompareByDifficulty);
		}
	}

	/// <summary>
	/// Ball columns with no dedicated list fall through to the unrestricted list for that obstacle
	/// column.
	/// </summary>
	private List<ObstacleParent> getListForCol(ObstacleLayoutModel.Column col, ObstacleLayoutModel.Column ballCol) {
		if (col == ObstacleLayoutModel.Column.Left) {
			if (ballCol == ObstacleLayoutModel.Column.Right) {
				return this.sortedL_bR;
			}
			return this.sortedL;
		}
		if (col == ObstacleLayoutModel.Column.Mid) {
			if (ballCol == ObstacleLayoutModel.Column.Right) {
				return this.sortedM_bR;
			}
			if (ballCol == ObstacleLayoutModel.Column.Left) {
				return this.sortedM_bL;
			}
			return this.sortedM;
		}
		//right
		if (ballCol == ObstacleLayoutModel.Column.Left) {
			return this.sortedR_bL;
		}
		return this.sortedR;
	}

	/// <summary>
	/// Stops at the first entry whose minimum exceeds diff, relying on the order set by
	/// sortByDifficulty. An entry counts when its maximum is at least diff.
	/// </summary>
	private int countObstaclesForDifficulty(ObstacleLayoutModel.Column col, ObstacleLayoutModel.Column ballCol, int diff) {
		var count = 0;
		var list = this.getListForCol(col, ballCol);
		for (int i = 0; i < list.Count; ++i) {
			if (list[i].difficultyMinMax.x > diff) {
				return count;
			}
			if (list[i].difficultyMinMax.y >= diff) {
				count ++;
			}
		}
		return count;
	}

	public GameObject getRandomObstacle(ObstacleLayoutModel.Column forCol, ObstacleLayoutModel.Column ballCol, int diff) {
		var count = this.countObstaclesForDifficulty(forCol, ballCol, diff);
		if (count <= 0) {
			return null;
		}

		// listNum selects the nth eligible entry. The loop below decrements it on each eligible
		// entry and returns when it drops below zero, so with eligible A, B and C, a listNum of 1
		// returns B.
		var listNum = MultiplayerModel.Random.Range(0, count);

		var list = this.getListForCol(forCol, ballCol);
		
		for (int i = 0; i < list.Count; ++i) {
			// This uses the same eligibility test as the counting pass, so the draw and the walk
			// agree on which entries qualify.
			if (list[i].difficultyMinMax.x <= diff && list[i].difficultyMinMax.y >= diff) {
				if ((listNum -= 1) < 0) {
					return list[i].gameObject;
				}
			}
		}
		return null;
	}
}
