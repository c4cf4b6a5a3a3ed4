// Stand-in for HOTween: what a tweener and a sequence share (so either can go into a sequence),
// the callback types, and the data handed to a callback with parameters.
namespace Holoville.HOTween.Core
{
	public abstract class ABSequentiable
	{
		internal string id;
		internal bool playing;
		// Set when it has completed or been killed: it updates and calls back no more.
		internal bool done;
		// Time on its own clock while it runs at the top level.
		internal float elapsed;

		internal abstract float FullDuration { get; }

		// Brings it to the given time on its own clock (delay included), running what falls due.
		internal abstract void Goto(float time);

		// Makes it ready to play again from its start, for a looping sequence.
		internal abstract void Rewind();

		internal virtual void Complete() => Goto(float.MaxValue);
	}

	public static class TweenDelegate
	{
		public delegate void TweenCallback();
		public delegate void TweenCallbackWParms(TweenEvent data);
	}
}

namespace Holoville.HOTween
{
	public class TweenEvent
	{
		public TweenEvent(Core.ABSequentiable tween, object[] parms)
		{
			this.tween = tween;
			this.parms = parms;
		}

		public Core.ABSequentiable tween { get; private set; }
		public object[] parms { get; private set; }
	}
}
