namespace FenriNo.Profile.Core.Systems
{
	/// <summary>
	/// Non-generic base of the profile systems of ZProfileSystemBase&lt;TProfileData&gt;, so a
	/// holder can list them together. Attach joins a system to its buses, Detach leaves them.
	/// </summary>
	public abstract class ZProfileSystemBase
	{
		public bool isAttached { get; private set; }

		public void Attach()
		{
			if (isAttached)
				return;
			DoAttach();
			isAttached = true;
		}

		public void Detach()
		{
			if (!isAttached)
				return;
			DoDetach();
			isAttached = false;
		}

		protected virtual void DoAttach()
		{
		}

		protected virtual void DoDetach()
		{
		}
	}
}
