/*
 * Stack of paths linked through next, pushed by any thread without locks; PopAll takes the whole
 * chain, newest first.
 */
using System.Threading;

namespace Pathfinding.Util
{
	public class LockFreeStack {
		public Pathfinding.Path head;

		public LockFreeStack () {
		}

		public void Push (Pathfinding.Path p) {
			while (true) {
				p.next = head;
				// The swap only succeeds if head is unchanged since it was read; otherwise the
				// loop retries.
				Pathfinding.Path prev = Interlocked.CompareExchange<Pathfinding.Path> (ref head, p, p.next);
				if (prev == p.next) break;
			}

		}

		public Pathfinding.Path PopAll () {
			return Interlocked.Exchange<Pathfinding.Path> (ref head, null);
		}
	}
}
