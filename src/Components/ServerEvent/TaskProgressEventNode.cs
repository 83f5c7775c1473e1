/*
 * A tree node pairing a task progress event with its child task nodes.
 */
using System.Collections.Generic;

namespace Components.ServerEvent
{
	public class TaskProgressEventNode
	{
		public TaskProgressEvent data;
		public List<TaskProgressEventNode> children = new List<TaskProgressEventNode>();
	}
}
