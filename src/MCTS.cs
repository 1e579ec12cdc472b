using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// Tree search that runs on its own thread until GetBestNode stops it. A Thread cannot be started
/// twice, so Search works once per MCTS instance.
/// </summary>
public class MCTS
{
	protected abstract class MCTSNode
	{
		//Data
		public float numWins;
		public float numVisits;
		//Tree 
		public MCTSNode parent;
		public List<MCTSNode> childs;
		
		//Operations to apply to specialized nodes
		public abstract bool IsTerminal();
		public abstract bool IsFullyExpanded();
		public abstract void Simulate();
		
		public MCTSNode(MCTSNode parent = null)
		{
			this.parent = parent;
			numWins = 0;
			numVisits = 0;
			childs = new List<MCTSNode>();
		}
		
		public bool IsLeaf()
		{
			return childs.Count <= 0;
		}
		
		public float UCT()
		{
			float value = 0;
			//Functions on paper
			if (numVisits > 0)
			{
				// Win rate plus the exploration term sqrt(2 ln(parent visits) / visits). A node
				// never visited scores 0.
				value = numWins / numVisits;
				if (parent != null)
				{
					value += Mathf.Sqrt(2 * Mathf.Log(parent.numVisits) / numVisits);
				}
			}
			
			return value;
		}
		
		public MCTSNode Expand()
		{
			MCTSNode node = this;
			if (!IsTerminal())
			{
				node = DoExpansion();
			}
			
			return node;
		}
		
		public virtual MCTSNode DoExpansion()
		{
			//Should be override, in here we need an initial game state
			return null;
		}
		
		public void Backpropagate(float playoutVisits, float playoutWins)
		{
			var parentNode = this.parent;
			
			while (parentNode != null)
			{
				// Each ancestor receives only this playout's result.
				parentNode.numVisits += playoutVisits;
				parentNode.numWins += playoutWins;
				
				parentNode = parentNode.parent;
			}
		}
	}
	
	
	protected MCTSNode head;
	protected Thread searchThread;
	protected bool endSearch;
	
	public MCTS()
	{
		searchThread = new Thread(DoSearch);
		endSearch = false;
	}
	
	public void Search()
	{
		endSearch = false;
		searchThread.Start();
	}
	
	private void DoSearch()
	{
		while (!endSearch)
		{
			//Select the node with the grater UCT value
			var leafNode = Select();
			
			//Expand the node, adding childs
			var newEvaluationNode = leafNode.Expand();
			
			//Simulate the Node until the End of the game and a score for a selection in a turn is granted
			float visitsBefore = newEvaluationNode.numVisits, winsBefore = newEvaluationNode.numWins;
			newEvaluationNode.Simulate();
			
			//Backpropagate scores and visit from evaluation node to head node
			newEvaluationNode.Backpropagate(newEvaluationNode.numVisits - visitsBefore, newEvaluationNode.numWins - winsBefore);
		}
	}
	
	/// <summary>
	/// Scans the whole tree breadth-first for the highest UCT, not only down from the root by best
	/// child. head must be set before Search, or UCT is called on null.
	/// </summary>
	private MCTSNode Select()
	{
		float higherUCT = float.NegativeInfinity;
		MCTSNode higherUCTNode = null;
		
		//Search for node with higher UCT on tree
		Queue<MCTSNode> nodesQueue = new Queue<MCTSNode>();
		nodesQueue.Enqueue(head);
		while (nodesQueue.Count > 0)
		{
			MCTSNode node = nodesQueue.Dequeue();
			
			float uct = node.UCT();
			if (uct > higherUCT)
			{
				higherUCT = uct;
				higherUCTNode = node;
			}
			
			//Emqueue childs
			var childs = node.childs;
			foreach (MCTSNode child in childs)
			{
				nodesQueue.Enqueue(child);
			}
		}
		
		return higherUCTNode;
	}
	
	protected MCTSNode GetBestNode()
	{
		//Get Best Child
		endSearch = true;
		// endSearch is an unsynchronized flag; after at most 2.5 s this method continues even if
		// the thread is still running.
		searchThread.Join(2500);
		
		MCTSNode bestNode = null;
		if (head != null)
		{
			float higherVisitsNumber = float.NegativeInfinity;
			var childs = head.childs;
			foreach (MCTSNode node in childs)
			{
				// The answer is the root child with the most visits, not the best win rate; with
				// no children it is null.
				if (node != null)
				{
					if (node.numVisits > higherVisitsNumber)
					{
						bestNode = node;
						higherVisitsNumber = node.numVisits;
					}
				}
			}
		}
		
		return bestNode;
	}
	
	private void Stop()
	{
		//Just in some bad ending cases
		if (searchThread != null && searchThread.IsAlive)
		{
			endSearch = true;
			searchThread.Join(2500);
			searchThread = null;
		}
	}
	
	public virtual void Clear()
	{
		Stop();
		head = null;
	}
}
