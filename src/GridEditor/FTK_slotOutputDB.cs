/*
 * Table of FTK_slotOutput rows obtained from TableManager. IDs and their names convert to ints for
 * lookup, and failed lookups log a warning and return null instead of throwing. VerifyDB checks
 * that each row's meanings and values agree.
 */
using System;

namespace GridEditor {
  public class FTK_slotOutputDB : GEDataArray<FTK_slotOutput> {
    /// <summary>
    /// Case-insensitive parse; an unknown name gives -1, the same int as ID.None.
    /// </summary>
    public override int GetIntFromID(string _id) {
      try {
        return (int)Enum.Parse(typeof(FTK_slotOutput.ID), _id, true);
      }
      catch (ArgumentException) {
        return -1;
      }
    }

    public bool IsContain(FTK_slotOutput.ID _enumID) { return IsContainInt((int)_enumID); }

    /// <summary>
    /// An ArgumentException from the lookup becomes a warning and a null return, so callers must
    /// handle null.
    /// </summary>
    public FTK_slotOutput GetEntry(FTK_slotOutput.ID _enumID) {
      try {
        return GetEntryByInt((int)_enumID);
      }
      catch (ArgumentException) {
        UnityEngine.Debug.LogWarning(_enumID.ToString() + " - not found in " + "FTK_slotOutputDB");
        return null;
      }
    }

    public static FTK_slotOutput Get(FTK_slotOutput.ID _id) { return TableManager.Instance.Get<FTK_slotOutputDB>().GetEntry(_id); }
    /// <summary>
    /// An unknown name parses to None, which is then looked up like any other ID.
    /// </summary>
    public static FTK_slotOutput Get(string _s) { return TableManager.Instance.Get<FTK_slotOutputDB>().GetEntry(FTK_slotOutput.GetEnum(_s));  }
    public static FTK_slotOutputDB GetDB() { return TableManager.Instance.Get<FTK_slotOutputDB>(); }
    /// <summary>
    /// For each meaning that needs a non-zero value, a matching value must exist and not be 0, and
    /// every other meaning that has a value must have 0. For example, meanings [A, B] with only A
    /// needing non-zero pass with values [5] or [5, 0] and fail with [0] or [5, 2]. Every row is
    /// checked and logged, and the method returns false if any check failed.
    /// </summary>
    public override bool VerifyDB() {
      bool returnval = true;

      TableManager mgr = TableManager.Instance;


      foreach (FTK_slotOutput _output in m_Array) {
        for (int i = 0; i < _output.m_OutputMeanings.Length; ++i) {
          FTK_slotOutputMeaning _meaning = FTK_slotOutputMeaningDB.Get(_output.m_OutputMeanings[i]);

          if (i < _output.m_Values.Length) {
            //we have a value
            if (_meaning.m_RequiresNonZeroValue) {
              //check the value is not zero
              if (_output.m_Values[i] == 0) {
                UnityEngine.Debug.Log(_output.m_ID + ", " + _output.m_OutputMeanings[i] + " has zero value");
                returnval = false;
              }
            } else {
              //check the value IS zero
              if (_output.m_Values[i] != 0) {
                UnityEngine.Debug.Log(_output.m_ID + ", " + _output.m_OutputMeanings[i] + " does not have zero value");
                returnval = false;
              }
            }
          } else {
            //  we are missing a value, is this value required?
            if(_meaning.m_RequiresNonZeroValue) {
              UnityEngine.Debug.Log(_output.m_ID + ", " + _output.m_OutputMeanings[i] + " does not have a value");
              returnval = false;
            }
          }

        }
      }

      return returnval;
    }

  }
}
