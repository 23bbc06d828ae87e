/// <summary>
/// Defers a call without arguments, then runs any events chained onto it with Add or Insert.
/// </summary>
public class SessionEvent : SessionEventBase
{
   public SessionEvent(System.Action pCallAction) {
      _callAction = pCallAction;
   }

   private System.Action _callAction { get; set; }

   public override void Call() {
      if (_callAction != null)
         _callAction();
      _callAddedEvents();
   }

   public override object[] GetAttributes() {
      return _callAction.Method.GetCustomAttributes(true);
   }
}

/// <summary>
/// Two-argument form of the deferred call.
/// </summary>
public class SessionEvent<T1, T2> : SessionEventBase
{
   public SessionEvent(System.Action<T1, T2> pCallAction, T1 pCallParameter1, T2 pCallParameter2) {
      _callAction = pCallAction;
      _callParameter1 = pCallParameter1;
      _callParameter2 = pCallParameter2;
   }

   private System.Action<T1, T2> _callAction { get; set; }
   private T1 _callParameter1 { get; set; }
   private T2 _callParameter2 { get; set; }

   public override void Call() {
      if (_callAction != null)
         _callAction(_callParameter1, _callParameter2);
      _callAddedEvents();
   }

   public override object[] GetAttributes() {
      return _callAction.Method.GetCustomAttributes(true);
   }
}
