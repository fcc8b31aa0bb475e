/*
 * Identifies one of twelve curve sets by three enum fields: a state, a passenger load and an axis
 * pairing. Index adds the three values into one number. Each Fixed… method gives the index that
 * results when one component is replaced by the given value, while the other two stay as stored.
 * For example, Power, Loaded and SpeedCurrent give 0+3+1 = 4, and FixedStateIndex(Brake) on that
 * object gives 10.
 */
using System;

namespace BveTool
{
    public class CurveSetType
    {
        public State State;
        public Passenger Passenger;
        public Type Type;

        public int Index
        {
            get { return (int)State+(int)Passenger+(int)Type; }
        }

        public int FixedStateIndex(State state)
        {
            return (int)state+(int)Passenger+(int)Type;
        }

        public int FixedPassengerIndex(Passenger passenger)
        {
            return (int)State+(int)passenger+(int)Type;
        }

        public int FixedTypeIndex(Type type)
        {
            return (int)State+(int)Passenger+(int)type;
        }

        public CurveSetType Clone()
        {
            return (CurveSetType)this.MemberwiseClone();
        }
    }

    // State、Passenger、Typeの値の和がCurveSetType.Indexになるため、
    // 12通りの和が0から11まで重ならないように値を離しておく。

    /// <summary>
    /// 力行かブレーキか
    /// </summary>
    public enum State
    {
        Power = 0,
        Brake = 6
    }

    /// <summary>
    /// 空車か満車か
    /// </summary>
    public enum Passenger
    {
        Empty = 0,
        Loaded = 3
    }

    /// <summary>
    /// 曲線群の軸の組み合わせ
    /// </summary>
    public enum Type
    {
        CurrentForce = 0,
        SpeedCurrent = 1,
        SpeedForce = 2
    }
}
