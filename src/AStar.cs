/*
 * Finds a path between two circles over their connectedCircles graph with an A* search, keeping
 * the search data (aStarG, aStarH, aStarF, aStarParent) on the circles themselves. Search moves
 * the lowest-F open circle to the closed list, scores its neighbours with Heuristic and
 * RealTarvelCostBetweenCircles, then follows aStarParent links back from the target. The returned
 * list runs from target to start, and null means no path.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class AStar : MonoBehaviour {
	private Circle targetCircle;
	private List<Circle> openList=new List<Circle>();
	private List<Circle> closedList=new List<Circle>();
	
	public AStar(){
	}
	public List<Circle> Search(Circle startCircle, Circle newTargetCircle){
		targetCircle=newTargetCircle;
		if(startCircle==targetCircle){
			return null;
		}
		openList.Clear();
		closedList.Clear();
		
		openList.Add(startCircle);
		
		startCircle.aStarG=0;
		bool max1=true;
		// Expansion is capped at 1000 rounds; running out leaves max1 true, so the search reports
		// no path.
		int i=1000;
		while(i>0){
			i--;
			Circle circle=BestOpenListCircle();
			openList.Remove(circle);
			closedList.Add(circle);
			foreach(Circle tcircle in circle.connectedCircles){
				if(!closedList.Contains(tcircle)){
					if(!openList.Contains(tcircle)){
						openList.Add(tcircle);
						tcircle.aStarParent=circle;
						tcircle.aStarH=Heuristic(tcircle);
						tcircle.aStarG=tcircle.aStarParent.aStarG+RealTarvelCostBetweenCircles(tcircle.aStarParent,tcircle);
						tcircle.aStarF=tcircle.aStarG+tcircle.aStarH;
					} else{
						// A neighbour that is already open is re-parented only when reaching it
						// through the current circle costs less.
						float cg=circle.aStarG+RealTarvelCostBetweenCircles(circle,tcircle);
						if(cg<tcircle.aStarG){
							tcircle.aStarParent=circle;
							tcircle.aStarG=cg;
							tcircle.aStarF=tcircle.aStarH+tcircle.aStarG;
						}
					}
				}
			}
			if(closedList.Contains(targetCircle)){
				max1=false;
				break;
			}
			if(openList.Count==0){
				max1=true;
				break;
			}
		}
		if(max1==true){
			Debug.Log("Astar didn't find path");
			return null;
		}
		
		List<Circle> createdPath=new List<Circle>();
		i=1000;
		Circle acircle=targetCircle;
		createdPath.Add(acircle);
		bool createdPathESRTU=false;
		while(i>0){
			i--;
			if(acircle==null){
				Debug.Log("Backwards circle null!");
				break;
			}
			if(acircle.aStarParent==null){
				Debug.Log("Backwards astarparent null!");
				break;
			}
			acircle=acircle.aStarParent;
			createdPath.Add(acircle);
			if(acircle==startCircle){
				createdPathESRTU=true;
				break;
			}
		}
		if(createdPathESRTU==false){
			Debug.Log("Astar path construction didn't work");
			return null;
		}
		return createdPath;
	}
	private Circle BestOpenListCircle(){
		// Keeps the first open circle with the smallest aStarF; an empty open list gives null.
		float ow=10000000000f;
		Circle bestCircle=null;
		foreach(Circle circle in openList){
			if(circle.aStarF<ow){
				ow=circle.aStarF;
				bestCircle=circle;
			}
		}
		return bestCircle;
	}
	private float Heuristic(Circle tcircle){
		// Manhattan distance to the target, plus 8 when hasBeenOwnedMyPlayer1 is 0: offsets of 3
		// and 4 give 7, or 15 for such a circle.
		float diff=Mathf.Abs(tcircle.transform.position.x-targetCircle.transform.position.x)+Mathf.Abs(tcircle.transform.position.y-targetCircle.transform.position.y);
		if(tcircle.hasBeenOwnedMyPlayer1==0){
			diff+=8;
		}
		return diff;
	}
	private float RealTarvelCostBetweenCircles(Circle fromCircle, Circle toCircle){
		// Only fromCircle sets the cost: circleSizeInNodes 10 with speedFactor 2 gives 5, whatever
		// toCircle is.
		return fromCircle.general.circleSizeInNodes/fromCircle.terrainType.speedFactor;
	}
}
