/*
 * Stores deferred calls. A SessionEvent holds an action and its arguments. Call invokes the action
 * and then every event chained on with Add or Insert, in list order. Chained events are
 * ISessionEvents themselves, so chains can nest. GetAttributes returns the custom attributes on
 * the stored action's method.
 */
using System;
using System.Collections.Generic;

#region Events
public class SessionEvent<T1, T2, T3> : SessionEventBase
{
   public SessionEvent(System.Action<T1, T2, T3> pCallAction, T1 pCallParameter1, T2 pCallParameter2, T3 pCallParameter3) {
      _callAction = pCallAction;
      _callParameter1 = pCallParameter1;
      _callParameter2 = pCallParameter2;
      _callParameter3 = pCallParameter3;
   }

   private System.Action<T1, T2, T3> _callAction { get; set; }
   private T1 _callParameter1 { get; set; }
   private T2 _callParameter2 { get; set; }
   private T3 _callParameter3 { get; set; }

   public override object[] GetAttributes() {
      return _callAction.Method.GetCustomAttributes(true);
   }

   public override void Call() {
      if (_callAction != null)
         _callAction(_callParameter1, _callParameter2, _callParameter3);
      // Chained events run after the event's own action, and they still run when the action is
      // null.
      _callAddedEvents();
   }
}
#endregion

public class SessionEvent<T> : SessionEventBase
{
   public SessionEvent(System.Action<T> pCallAction, T pCallParameter) {
      _callAction = pCallAction;
      _callParameter = pCallParameter;
   }

   private System.Action<T> _callAction { get; set; }
   private T _callParameter { get; set; }

   public override void Call() {
      if (_callAction != null)
         _callAction(_callParameter);
      _callAddedEvents();
   }

   public override object[] GetAttributes() {
      return _callAction.Method.GetCustomAttributes(true);
   }
}

public abstract class SessionEventBase : ISessionEvent
{
   private List<ISessionEvent> _addEvents { get; set; }

   public void Insert(ISessionEvent pInsertEvent, int pIndex) {
      // The list is created on the first Add or Insert. pIndex follows List.Insert, so it must lie
      // between 0 and the current count.
      if (_addEvents == null)
         _addEvents = new List<ISessionEvent>();
      _addEvents.Insert(pIndex, pInsertEvent);
   }

   public void Add(ISessionEvent pAddEvent) {
      if (_addEvents == null)
         _addEvents = new List<ISessionEvent>();
      _addEvents.Add(pAddEvent);
   }

   protected void _callAddedEvents() {
     // Any exception from a chained call is absorbed here and stops the remaining calls. This
     // includes the one raised when nothing was chained and the list is still null.
     try {
         foreach (ISessionEvent pEvent in _addEvents) {
            pEvent.Call();
         }
     }
     catch {
     }
   }

   public abstract void Call();
   public abstract object[] GetAttributes();
}
