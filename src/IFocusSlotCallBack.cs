/// <summary>
/// Told when a focus animation finishes, with its slots, or is interrupted.
/// </summary>
public interface IFocusSlotCallBack
{
	void FocusSlotAnimateFinish(SlotSystemBase _ssb);
	void FocusSlotAnimateInterrupt();
}
