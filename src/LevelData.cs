/*
 * Serializable level description holding ball items, obstacles and a soil grid, which Reset
 * rebuilds from scratch.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelData {

	public enum ObstacleType {
		Wall,
		Box,
		IronBall,
		Board,
		Trapdoor,
		Peg,
		CutHole,
		Bomb,
		Star,
		HeavyButton,
		Logo_dig,
		Logo_it,
		SeeSaw,
		Turbine,
		Bumper,
		Cross,
		StoneBox,
		ArcWall
	}

	public List<BallItem> ballItems;
	public List<Obstacle> obstacles;
	public List<bool> soilItems;

	public int level_id;
	public int difficulty;
	public bool bannerAd;

	public LevelData(int level, int stageIndex) {
		Reset();
	}

	public void Reset() {
		ballItems = new List<BallItem>();
		obstacles = new List<Obstacle>();
		soilItems = new List<bool>();

		//把土块行数 乘 每行列数(对应预制件中Soil数量计算)
		for (int k = 0; k < GameGlobals.soilRows; k++) {
			for (int j = 0; j < GameGlobals.soilColumns; j++) {
				// Every row except the bottom two starts filled; with 10 rows of 8, the first 64
				// entries are true and the last 16 false.
				soilItems.Add(k < GameGlobals.soilRows - 2);
			}
		}
	}

}
