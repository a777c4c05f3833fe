/*
 * Holds a cell's triangle indices, id and a list-keyed dictionary; new cells start as water.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class Case : MonoBehaviour {
	
	public List<int> mTris;
	
	public int mId;
	
	public Dictionary<List<Case>,bool> mResIsleNumber=new Dictionary<List<Case>, bool>();
	
	public Case(){
		mVerts=new List<Vector3>();
		mTris=new List<int>();
		mType=CaseType.WATER;
	}
}
