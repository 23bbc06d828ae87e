// Stand-in for PlayMaker's FsmStateAction and the action attributes.
using System;

namespace HutongGames.PlayMaker
{
	/// <summary>
	/// Only sets the flag here; PlayMaker's Finish also reports to the action's state.
	/// </summary>
	public abstract class FsmStateAction
	{
		public bool Finished { get; private set; }

		public virtual void Reset() { }

		public virtual void OnEnter() { }

		public void Finish()
		{
			Finished = true;
		}
	}

	public enum UIHint { Variable }

	public sealed class UIHintAttribute : Attribute
	{
		public readonly UIHint hint;
		public UIHintAttribute(UIHint hint) { this.hint = hint; }
	}

	public sealed class ActionCategoryAttribute : Attribute
	{
		public readonly string Category;
		public ActionCategoryAttribute(string category) { Category = category; }
	}

	public sealed class RequiredFieldAttribute : Attribute { }
}
