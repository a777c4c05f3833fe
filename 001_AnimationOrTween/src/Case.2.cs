using UnityEngine;
using System.Collections.Generic;

public enum CaseType{
	WATER=0,
	ISLE,
	ISLE_WITH_NUMBER,
	NONE
};

public class Case : MonoBehaviour {
	
	public List<Vector3> mVerts;
	public List<int> mTris;
	
	public CaseType mType;
	public int mId;
	public bool IsCaseGood=false;
	public int mNumber=0;
	
	public Dictionary<List<Case>,bool> mResIsleNumber=new Dictionary<List<Case>, bool>();
	
	/// <summary>
	/// Every cell starts as water.
	/// </summary>
	public Case(){
		mVerts=new List<Vector3>();
		mTris=new List<int>();
		mType=CaseType.WATER;
	}
	
	public Case nextCaseUp;
	public Case nextCaseRight;
	public Case nextCaseDown;
	public Case nextCaseLeft;
	public Case nextCaseUpRight;
	public Case nextCaseDownRight;
	public Case nextCaseUpLeft;
	public Case nextCaseDownLeft;
	
	/// <summary>
	/// Side neighbours indexed 0 to 3, read by AddAdjactentCases and isRemovableIsleCase.
	/// </summary>
	public Case[] nextCaseTab=new Case[4];
}
