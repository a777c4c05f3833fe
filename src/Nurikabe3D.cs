/*
 * Builds a cube-shaped Nurikabe board and fills it with a random puzzle. Start lays SIZE by SIZE
 * square cells on each of six cube faces into mCases and links each cell to its edge and corner
 * neighbours by comparing shared corner points. Generate relies on that list and those links. It
 * grows connected water from one random cell, turns cells of oversized islands back to water, then
 * gives each island one numbered cell holding its size. The recursive walkers take a list that
 * marks cells already visited.
 */
using UnityEngine;
using System.Collections.Generic;

public class Nurikabe3D{
	public List<Case> mCases=new List<Case>();
	public int SIZE=8;
	public float PERCENT_WATER=99;
	public int NB_WATER_CASES_FIXED=142;
	public int NB_WATER_CASES_VAR=5;

	// Use this for initialization
	void Start () {
		List<Vector3> planes=new List<Vector3>();
		planes.Add(new Vector3(0,0,1));
		planes.Add(new Vector3(0,0,-1));
		planes.Add(new Vector3(0,1,0));
		planes.Add(new Vector3(0,-1,0));
		planes.Add(new Vector3(1,0,0));
		planes.Add(new Vector3(-1,0,0));

		int size=SIZE;
		int planes_count=0;
		for(int i=0;i<planes.Count;i++){
			// Rotating the normal's components gives an in-plane axis, for example normal (0,0,1)
			// gives u=(0,1,0), and the cross product gives v=(-1,0,0).
			Vector3 u = new Vector3(planes[i].y, planes[i].z, planes[i].x);
			Vector3 v = Vector3.Cross(planes[i], u);
			// For that face, start = (1,-1,1)*8/2 = (4,-4,4), a corner of the face on the plane
			// z=4, so the grid spans -4..4 and all faces meet on one cube.
			Vector3 start = (planes[i] - u - v) * size / 2f;
			
			for (int x = 0; x < size; x++) {
				for (int y = 0; y < size; y++) {
					// p0 to p3 go round the quad, so its sides are (p0,p1), (p1,p2), (p2,p3) and
					// (p3,p0); the neighbour pass below names each side by these pairs.
					Vector3 p0 = start + u * x + v * y;
					Vector3 p1 = start + u * (x+1) + v * (y);
					Vector3 p2 = start + u * (x+1) + v * ((y+1));
					Vector3 p3 = start + u * (x) + v * (y+1);
					Case c=new Case();
					c.mVerts.Add(p0);
					c.mVerts.Add(p1);
					c.mVerts.Add(p2);
					c.mVerts.Add(p3);
					mCases.Add(c);
				}
			}

		}
		// With SIZE 8 this is 6*64 = 384 cells, and every ordered pair is compared, so the cost
		// grows with the square of the cell count.
		planes_count=mCases.Count;
		for(int i1=0;i1<planes_count;i1++){
			for(int j=0;j<planes_count;j++){
				if(j==i1)
					continue;

				Vector3? c0=null;
				Vector3? c1=null;
				for(int v=0;v<4;v++){
					// Unity's Vector3 == treats nearly equal vectors as equal, so corners computed
					// from different faces still match despite float rounding.
					if(mCases[i1].mVerts[0] == mCases[j].mVerts[v])c0=mCases[j].mVerts[v];
					if(mCases[i1].mVerts[1] == mCases[j].mVerts[v])c1=mCases[j].mVerts[v];
				}
				// Two shared corners mean a shared side, so j is the edge neighbour across
				// (p0,p1).
				if(c0 != null && c1!= null){
					mCases[i1].nextCaseUp=mCases[j];
				}

				c1=null;
				Vector3? c2=null;
				for(int v=0;v<4;v++){
					if(mCases[i1].mVerts[1] == mCases[j].mVerts[v])c1=mCases[j].mVerts[v];
					if(mCases[i1].mVerts[2] == mCases[j].mVerts[v])c2=mCases[j].mVerts[v];
				}
				if(c1 != null && c2!= null){
					mCases[i1].nextCaseRight=mCases[j];
				}else if(c1 != null && c0 == null){
					mCases[i1].nextCaseUpRight=mCases[j];
				}

				c2=null;
				Vector3? c3=null;
				for(int v=0;v<4;v++){
					if(mCases[i1].mVerts[2] == mCases[j].mVerts[v])c2=mCases[j].mVerts[v];
					if(mCases[i1].mVerts[3] == mCases[j].mVerts[v])c3=mCases[j].mVerts[v];
				}
				if(c2 != null && c3!= null){
					mCases[i1].nextCaseDown=mCases[j];
				}else if(c2 != null && c1 == null){
					mCases[i1].nextCaseDownRight=mCases[j];
				}

				c3=null;
				c0=null;
				for(int v=0;v<4;v++){
					if(mCases[i1].mVerts[3] == mCases[j].mVerts[v])c3=mCases[j].mVerts[v];
					if(mCases[i1].mVerts[0] == mCases[j].mVerts[v])c0=mCases[j].mVerts[v];
				}
				if(c3 != null && c0!= null){
					mCases[i1].nextCaseLeft=mCases[j];
				}else {
					if(c3 != null && c2 == null){
						mCases[i1].nextCaseDownLeft=mCases[j];
					}
					if(c0 != null && c1 == null){
						mCases[i1].nextCaseUpLeft=mCases[j];
					}
				}
			}
		}
	}

	public void Generate(){
		// For SIZE 8: 8*8*6*60/100 = 23040/100 = 230 with integer division, about 60% of all
		// cells.
		NB_WATER_CASES_FIXED=SIZE*SIZE*6*60/100;
		List<Case> availableNextCases=new List<Case>();
		availableNextCases.Add(mCases[ Random.Range(0,mCases.Count)]);


		List<Case> waterCases=new List<Case>();

		// Random.Range on ints excludes the upper bound, so with 5 this adds 0 to 4, giving 230 to
		// 234 water cells.
		int nbWater=NB_WATER_CASES_FIXED+ Random.Range(0,NB_WATER_CASES_VAR);
		Case c=null;
		for(int i=0;i<nbWater;i++){
			int id=Random.Range(0,availableNextCases.Count);
			waterCases.Add(availableNextCases[id]);
			availableNextCases[id].mType=CaseType.WATER;
			c=availableNextCases[id];
			// Growth continues from the newest water cell, so candidates are rebuilt from its
			// neighbours only.
			availableNextCases.Clear();
			AddAdjactentCases(availableNextCases,c);


			List<Case> lResWater=new List<Case>();
			lResWater.AddRange(waterCases);
			// At a dead end, earlier water cells are tried in random order, each at most once; if
			// all are exhausted the loop below stops early.
			while(availableNextCases.Count==0 && lResWater.Count!=0){
				int index=Random.Range(0,lResWater.Count);
				c=lResWater[index];
				lResWater.RemoveAt(index);
				availableNextCases.Clear();
				AddAdjactentCases(availableNextCases,c);
			}

			if(availableNextCases.Count==0){
				break;
			}


		}



		// Passes repeat while a pass still trims an oversized island.
		bool removed=true;
		while(removed){
			removed=false;
			for(int i=0;i<mCases.Count;i++){
				if(mCases[i].mType !=CaseType.WATER){
					List<Case> lSizeIsland=new List<Case>();
					GetAdjacentIslandCases(mCases[i],lSizeIsland);
					int size=lSizeIsland.Count;
					// For SIZE 8 the limit is 14; a cell is flipped only if isRemovableIsleCase
					// allows it, and that can split an island, so the pass repeats.
					if(size>GetMaxIslandSize(SIZE)){
						Debug.Log("Big Island:"+size);
						if(isRemovableIsleCase(mCases[i])){
							removed=true;
							mCases[i].mType=CaseType.WATER;
						}
					}
				}
			}
		}

		List<Case> lIslands=new List<Case>();
		for(int i=0;i<mCases.Count;i++){
			if(mCases[i].mType !=CaseType.WATER ){
				lIslands.Add(mCases[i]);
			}
		}


		//Add numbers
		while(lIslands.Count>0){
			// GetNbAdjactentIsle removes the whole island from lIslands, so each island gets
			// exactly one number and the loop ends when none are left.
			Case lCase=lIslands[Random.Range(0,lIslands.Count)];
			int nb=GetNbAdjactentIsle(lCase,lIslands);
			lCase.mNumber=nb;
			lCase.mType=CaseType.ISLE_WITH_NUMBER;
		}



	}

	/// <summary>
	/// Sizes not listed, such as 12, fall through to 40.
	/// </summary>
	private int GetMaxIslandSize(int planetSize){
		switch(planetSize){
		case 4:return 6;
		case 6:return 10;
		case 8:return 14;
		case 10:return 16;
		}
		return 40;
	}
	
	/// <summary>
	/// Removing a cell before recursing means each cell is counted once; the sum is the number of
	/// island cells still in aCases that are reachable from aCase.
	/// </summary>
	public int GetNbAdjactentIsle(Case aCase, List<Case> aCases){
		if(aCases.Contains(aCase) && aCase.mType !=CaseType.WATER){
			aCases.Remove(aCase);
			return GetNbAdjactentIsle(aCase.nextCaseLeft,aCases)
				+GetNbAdjactentIsle(aCase.nextCaseRight,aCases)
					+GetNbAdjactentIsle(aCase.nextCaseUp,aCases)
					+GetNbAdjactentIsle(aCase.nextCaseDown,aCases)
					+1;
		}
		return 0;
	}
	
	/// <summary>
	/// Splits all water into connected regions, adds each as a key set to false, and marks the
	/// largest true; it returns true only when the dictionary ends with one entry.
	/// </summary>
	public bool CheckWater(Dictionary<List<Case>,bool> aResWaters){
		List<Case> lKeepWaters=new List<Case>();

		for(int i=0; i<mCases.Count;i++){
			if(mCases[i].mType==CaseType.WATER){
				lKeepWaters.Add(mCases[i]);
			}
		}
		List<Case> lResMaxWaters=null;
		int max=0;

		while(lKeepWaters.Count>0){
			List<Case>lWaters=new List<Case>();
			GetAdjacentWaterCases(lKeepWaters[0],lWaters,lKeepWaters);

			if(lWaters.Count>max){
				lResMaxWaters=lWaters;
				max=lWaters.Count;
			}

			// Keys are list references, so entries are found only by these same list objects, not
			// by their contents.
			aResWaters.Add(lWaters,false);
			
		}

		if(lResMaxWaters!=null){
			aResWaters[lResMaxWaters]=true;
		}
		return aResWaters.Count==1;
	}
	
	public void GetAdjacentWaterCases(Case aCase, List<Case> aRes, List<Case> aAllWaterCases){
		// Removing each visited cell from aAllWaterCases is what lets CheckWater's outer loop end.
		if(!aRes.Contains(aCase) && aCase.mType==CaseType.WATER){
			aRes.Add(aCase);
			aAllWaterCases.Remove(aCase);
			GetAdjacentWaterCases(aCase.nextCaseLeft,aRes,aAllWaterCases);
			GetAdjacentWaterCases(aCase.nextCaseRight,aRes,aAllWaterCases);
			GetAdjacentWaterCases(aCase.nextCaseUp,aRes,aAllWaterCases);
			GetAdjacentWaterCases(aCase.nextCaseDown,aRes,aAllWaterCases);
		}
	}
	
	public void GetAdjacentIslandCases(Case aCase, List<Case> aRes){
		if(!aRes.Contains(aCase)){
			if(aCase.mType==CaseType.ISLE || aCase.mType==CaseType.ISLE_WITH_NUMBER ){
				aRes.Add(aCase);
				GetAdjacentIslandCases(aCase.nextCaseLeft,aRes);
				GetAdjacentIslandCases(aCase.nextCaseRight,aRes);
				GetAdjacentIslandCases(aCase.nextCaseUp,aRes);
				GetAdjacentIslandCases(aCase.nextCaseDown,aRes);
			}
		}
	}

	/// <summary>
	/// Candidates are non-water neighbours that would not complete a 2x2 water block, added in
	/// shuffled order without duplicates.
	/// </summary>
	public void AddAdjactentCases(List<Case> aCases, Case aCase){

		int[] array= { 0,1,2,3 };
		array=shuffle(array);
	
		foreach(int j in array){
		
			if(aCase.nextCaseTab[j].mType!=CaseType.WATER && isGoodWaterCase(aCase.nextCaseTab[j]) && !aCases.Contains(aCase.nextCaseTab[j])){
				aCases.Add(aCase.nextCaseTab[j]);
			}
		}

	}

	/// <summary>
	/// Fisher-Yates shuffle in place; the returned array is the one passed in.
	/// </summary>
	public static int[] shuffle(int[] array){
		int n = array.Length;
		while (n > 1) {  
			int k = Random.Range(0, n);  // 0 <= k < n.
			n--;     // n is now the last pertinent index;
			int temp = array[n]; 
			array[n] = array[k];  
			array[k] = temp;
		}
		return array;
	}

	/// <summary>
	/// An island cell may turn to water only if that makes no 2x2 water block and it already
	/// touches water, so the water stays connected.
	/// </summary>
	public bool isRemovableIsleCase(Case c){
		if(!isGoodWaterCase(c)){
			return false;
		}
		for(int i=0;i<4;i++){
			if(c.nextCaseTab[i] !=null && c.nextCaseTab[i].mType==CaseType.WATER){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns false if this cell plus an edge neighbour pair and the corner between them would all
	/// be water, the Nurikabe 2x2 pool; corner links are null-checked because cells at cube corners
	/// may lack one.
	/// </summary>
	public bool isGoodWaterCase(Case c){

		//UP LEFT
		if(c.nextCaseUpLeft!=null && c.nextCaseUpLeft.mType==CaseType.WATER && c.nextCaseUp.mType==CaseType.WATER &&c.nextCaseLeft.mType==CaseType.WATER){
			return false;
		}
		//DOWN LEFT
		if(c.nextCaseLeft.mType==CaseType.WATER && c.nextCaseDownLeft!=null && c.nextCaseDownLeft.mType==CaseType.WATER && c.nextCaseDown.mType ==CaseType.WATER){
			return false;
		}
		//UP Right
		if(c.nextCaseUp.mType==CaseType.WATER &&  c.nextCaseUpRight!=null && c.nextCaseUpRight.mType==CaseType.WATER && c.nextCaseRight.mType==CaseType.WATER){
			return false;
		}
		//DOWN Right
		if(c.nextCaseRight.mType==CaseType.WATER && c.nextCaseDownRight!=null && c.nextCaseDownRight.mType==CaseType.WATER && c.nextCaseDown.mType ==CaseType.WATER){
			return false;
		}
		return true;
	}

	/// <summary>
	/// Sets IsCaseGood on every cell of the island containing aCase.
	/// </summary>
	public void FlagAdjacentIsle(Case aCase, List<Case> aCases, bool flag){
		if(!aCases.Contains(aCase) && aCase.mType !=CaseType.WATER ){
			aCase.IsCaseGood=flag;
			aCases.Add(aCase);
			FlagAdjacentIsle(aCase.nextCaseLeft,aCases,flag);
			FlagAdjacentIsle(aCase.nextCaseRight,aCases,flag);
			FlagAdjacentIsle(aCase.nextCaseUp,aCases,flag);
			FlagAdjacentIsle(aCase.nextCaseDown,aCases,flag);
		}
	}
	/// <summary>
	/// Returns the island's cell count like GetNbAdjactentIsle, but records visits in aCases
	/// instead of removing them, and adds each numbered cell met to aNbIsleWithNumber.
	/// </summary>
	public int CountAdjactentIsle(Case aCase, List<Case> aCases, ref int aNbIsleWithNumber){
		if(!aCases.Contains(aCase) && aCase.mType == CaseType.ISLE_WITH_NUMBER){
			aNbIsleWithNumber+=1;
		}
		if(!aCases.Contains(aCase) && aCase.mType !=CaseType.WATER ){
			aCases.Add(aCase);
			return CountAdjactentIsle(aCase.nextCaseLeft,aCases,ref aNbIsleWithNumber)
				+CountAdjactentIsle(aCase.nextCaseRight,aCases,ref aNbIsleWithNumber)
					+CountAdjactentIsle(aCase.nextCaseUp,aCases,ref aNbIsleWithNumber)
					+CountAdjactentIsle(aCase.nextCaseDown,aCases,ref aNbIsleWithNumber)
					+1;
		}
		return 0;
	}

	void Update () {
		
	}
}
