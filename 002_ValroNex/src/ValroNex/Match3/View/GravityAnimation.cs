namespace ValroNex.Match3.View
{
    using System;
    using System.Linq;
    using System.Collections;
    using System.Collections.Generic;
	using UnityEngine;
	using Discord;
	using UnityDI;

	public class GravityAnimation : LoopingAnimation
	{
		[Dependency]
		private Reference<Match3GameController> match3GameController;
		[Dependency]
		protected SceneLoading.SceneLoader sceneLoader;

		private Line[] gravityLines;
		private float startWaitingTime;
		private bool animationRunning;
		private bool stopped;

		public GravityAnimation(float delay) : base(delay)
		{
			GenerateGravityLines(match3GameController.Value.Field.Cells);
			SaveTime();
			sceneLoader.NextSceneLoaded += OnSceneLoaded;
		}

		private void OnSceneLoaded(string sceneName)
		{
			StopCoroutine();
		}

		private void GenerateGravityLines(CellGrid cellMatrix)
		{
			var nodes = GetGravityLineNodes(cellMatrix);
			var spawnNodes = nodes.ToList().FindAll((n) => n.types.Contains(NodeType.Spawn));

			var liesArray = new List<Line>();
			foreach (var n in spawnNodes)
			{
				var line = new Line {n};
				AddNode(n, nodes, ref line);
				if (line.Count > 1)
				{
					liesArray.Add(line);
				}
			}
			gravityLines = liesArray.ToArray();
		}

		private GravityLineNode[] GetGravityLineNodes(CellGrid cellMatrix)
		{
            var nodes = new GravityLineNode[cellMatrix.Lenght];
			var index = 0;
			cellMatrix.ForEach((Point position,Match3.Cell cell)=> {
				nodes[index] = new GravityLineNode(position, GetNodeTypes(position, cellMatrix.Size),cell.IsHole,cell.Direction);
                index++;
            });
			return nodes;
		}

		private List<NodeType> GetNodeTypes(Point point,Point size)
		{
			var types = new List<NodeType>();
			if (point.y.Equals(size.y))
			{
				types.Add(NodeType.Right);
			}
			if (point.y.Equals(0))
			{
				types.Add(NodeType.Left);
			}
			if (point.x.Equals(size.x))
			{
				types.Add(NodeType.Bottom);
			}
			if (point.x.Equals(0))
			{
				types.Add(NodeType.Top);
			}
			if(types.Count == 0)
			{
				types.Add(NodeType.Inside);
			}

			if (match3GameController.Value.Field.IsFirstPointBySpawn(point))
			{
				types.Add(NodeType.Spawn);
			}
            return types;
		}

		private void AddNode(GravityLineNode node, GravityLineNode[] nodes, ref Line line)
		{
			var nextNode = GetNextNode(node, nodes);
			if (nextNode != null)
			{
                if (line.Contains(nextNode))
                {
                    Debug.LogFormat("Line already contains point {0}", nextNode.point);
                    return;
                }

				if (nextNode.isHole)
				{
					if (!HasFieldishNodeToRowEnd(nextNode, nodes))
					{
						return;
					}
					nextNode.direction = node.direction;
				}
                line.Add(nextNode);
				AddNode(nextNode, nodes, ref line);
            }
        }

		private bool HasFieldishNodeToRowEnd(GravityLineNode node,GravityLineNode[] nodes)
		{
			var nextPoints = node.point.GetNextPointsByDirection(node.point, match3GameController.Value.Field.Size, node.direction);
			var fieldishNodes = nodes.ToList().FindAll((n) => (!n.isHole && nextPoints.Contains(n.point) && n.direction == node.direction));
			return fieldishNodes.Count > 0;
		}

		private GravityLineNode GetNextNode(GravityLineNode node,GravityLineNode[] nodes)
		{
			var nextPoint = node.GetNextPoint();
			if (!nextPoint.Equals(node.point))
			{
				return nodes.ToList().Find((n) => n.point == nextPoint);
            }
			return null;
        }

		private void SaveTime()
		{
			startWaitingTime = UnityEngine.Time.time;
		}

		protected override void OnEnable ()
		{
			stopped = false;
			if ((UnityEngine.Time.time - startWaitingTime) >= waitingDelay)
			{
				ShowAnimation();
			}
			else
			{
				StartCoroutine();
			}
		}

		private void ShowAnimation()
		{
			if (animationRunning)
			{
				return;
			}
			animationRunning = true;
			viewController.Value.TotalGravity(gravityLines,()=> 
			{
				animationRunning = false;
				if (!stopped)
					StartCoroutine();
			});
		}

		private void StartCoroutine()
		{
			if (waitingCoroutine == null)
			{
				waitingCoroutine = core.StartCoroutine(ShowTotalGravity());
			}
		}

		protected override void OnDisable ()
		{
			StopCoroutine();
		}

		private void StopCoroutine()
		{
			stopped = true;
			if (waitingCoroutine != null)
			{
				core.StopCoroutine(waitingCoroutine);
				waitingCoroutine = null;
			}
		}

		private IEnumerator ShowTotalGravity()
		{
			SaveTime();
			yield return new WaitForSeconds(waitingDelay);
			waitingCoroutine = null;
			ShowAnimation();
        }
	}
}
