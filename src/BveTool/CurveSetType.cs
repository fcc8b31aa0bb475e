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
            // Index is the plain sum of the three enum values, so it is unique only if the enum
            // values are spaced so that their sums do not collide.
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

        /// <summary>
        /// A shallow copy, which is enough here because all three fields are enums.
        /// </summary>
        public CurveSetType Clone()
        {
            return (CurveSetType)this.MemberwiseClone();
        }
    }
}
