// Stand-in for Unity's engine (UnityEngine): Coroutine, the yield instructions, AsyncOperation and ResourceRequest.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;

		public bool isDone => done;

		public float progress => done ? 1f : 0f;
	}

	public sealed class ResourceRequest : AsyncOperation
	{
		internal Object loaded;

		public Object asset => loaded;
	}

	// A running coroutine: a stack of enumerators (a yielded IEnumerator runs to its end first) and what the top one waits for.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitingFor;
		int resumeFrame;
		double resumeTime;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		// A coroutine stops when its behaviour's object is destroyed or deactivated.
		internal bool OwnerAlive => owner != null && owner.gameObject.InScene && owner.gameObject.activeInHierarchy;

		internal bool Ready(bool endOfFrame)
		{
			if (waitingFor is WaitForEndOfFrame)
				return endOfFrame;
			// Everything else resumes in a later frame than the one it yielded in.
			if (endOfFrame || Time.frameCount < resumeFrame)
				return false;
			switch (waitingFor)
			{
				case WWW www:
					return www.isDone;
				case AsyncOperation operation:
					return operation.isDone;
				case Coroutine other:
					return other.done;
				case WaitForSeconds _:
					return Engine.gameTime >= resumeTime - 1e-6;
				default:
					return true;
			}
		}

		// Runs the coroutine to its next yield.
		internal void Step()
		{
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Engine.Report(e);
					done = true;
					return;
				}
				if (!more)
				{
					stack.Pop();
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				waitingFor = yielded;
				resumeFrame = Time.frameCount + 1;
				if (yielded is WaitForSeconds wait)
					resumeTime = Engine.gameTime + wait.seconds;
				return;
			}
			done = true;
		}
	}
}
