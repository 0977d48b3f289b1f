using JalriNor.Skeleton;

namespace FenriNo.Menu.Strategy
{
	/// <summary>
	/// The condition of a job strategy. It is attached while its strategy is in the resolver, so it
	/// may listen for what it checks only then.
	/// </summary>
	public abstract class ZCondition : ZIAttachable<ZJobStrategy>
	{
		public bool isAttached { get; private set; }

		public void Attach(ZJobStrategy holder)
		{
			if (isAttached)
			{
				Detach();
			}

			isAttached = true;
			DoAttach(holder);
		}

		public void Detach()
		{
			if (!isAttached)
			{
				return;
			}

			isAttached = false;
			DoDetach();
		}

		public abstract bool Check();

		protected virtual void DoAttach(ZJobStrategy holder)
		{
		}

		protected virtual void DoDetach()
		{
		}
	}
}
