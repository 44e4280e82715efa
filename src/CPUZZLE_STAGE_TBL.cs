/*
 * Holds one puzzle stage's settings in fixed-size arrays plus a time byte, read as a plain record
 * with no behaviour.
 */
using System;
using UnityEngine;


public class	CPUZZLE_STAGE_TBL {
	public int[]	GoalValue = new int[3];
	
	public UInt16[]		GetPoint1 = new UInt16[3];
	public UInt16[]		GetPoint2 = new UInt16[3];
	public UInt16[]		GetPoint3 = new UInt16[3];
	
	public byte[]	Rate = new byte[8];
	public byte[]	Limit = new byte[4];
	
	public PuzzleStageTable.GOAL_TYPE[]	GoalType = new PuzzleStageTable.GOAL_TYPE[4];
	public byte[]	Piece = new byte[40];
	
	public byte		Time;
	public byte		bDummyData0;
};
