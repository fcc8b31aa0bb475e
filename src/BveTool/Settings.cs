/*
 * Holds program-wide force-unit state in static fields. SetForceUnit fixes the motor count and the
 * current and speed labels, then goes through the ForceUnitSetting setter. That setter picks the
 * conversion to newtons, the force label and MaxForce for the chosen unit.
 */
using System;

namespace BveTool
{
    static class Settings
    {
        //力の最大関係
        public static int MaxForce;
        public enum ForceUnit
        {
            Newton,
            NewtonPerMotor,
            KiloNewton,
            KiloNewtonPerMotor,
            KilogramForce,
            KilogramForcePerMotor,
            TonForce,
            TonForcePerMotor,
            KilogramPerTon,
            KilogramPerTonPerMotor
        };
        /// <summary>
        /// The per-motor lambdas read MotorCount on every call, while the setter computes MaxForce
        /// only once. Changing MotorCount afterwards therefore alters the conversion but not
        /// MaxForce, until the unit is set again.
        /// </summary>
        public static Func<double,double> UnitConvert;
        public static int MotorCount;
        public static string ForceUnitLabel;
        public static string CurrentUnitLabel;
        public static string SpeedUnitLabel;
        static ForceUnit forceUnitSetting;

        /// <summary>
        /// Resets to newtons with four motors; the ForceUnitSetting setter sets the conversion,
        /// ForceUnitLabel and MaxForce.
        /// </summary>
        public static void SetForceUnit()
        {
            //N
            MotorCount=4;
            CurrentUnitLabel="A";
            SpeedUnitLabel="km/h";
            ForceUnitSetting=ForceUnit.Newton;
        }

        public static ForceUnit ForceUnitSetting
        {
            get { return forceUnitSetting; }
            set
            {
                forceUnitSetting=value;
                switch(forceUnitSetting)
                {
                case ForceUnit.Newton:
                    UnitConvert=(x)=>x;

                    ForceUnitLabel="N";
                    MaxForce=160000;
                    return;
                case ForceUnit.NewtonPerMotor:
                    UnitConvert=(x)=>x*MotorCount;
                    ForceUnitLabel="N/MM";
                    // This is integer division: with 4 motors 160000/4 = 40000, while in the tonf
                    // case 16/4 = 4 and 3 motors would give 16/3 = 5.
                    MaxForce=160000/MotorCount;
                    return;
                case ForceUnit.KiloNewton:
                    UnitConvert=(x)=>x*1000;
                    ForceUnitLabel="kN";
                    MaxForce=160;
                    return;
                case ForceUnit.KiloNewtonPerMotor:
                    UnitConvert=(x)=>x*1000*MotorCount;
                    ForceUnitLabel="kN/MM";
                    MaxForce=160/MotorCount;
                    return;
                case ForceUnit.KilogramForce:
                    // 9.80665 is standard gravity, which turns kgf into N.
                    UnitConvert=(x)=>x*9.80665;
                    ForceUnitLabel="kgf";
                    MaxForce=16000;
                    return;
                case ForceUnit.KilogramForcePerMotor:
                    UnitConvert=(x)=>x*9.80665*MotorCount;
                    ForceUnitLabel="kgf/MM";
                    MaxForce=16000/MotorCount;
                    return;
                case ForceUnit.TonForce:
                    UnitConvert=(x)=>x*9.80665*1000;
                    ForceUnitLabel="tonf";
                    MaxForce=16;
                    return;
                case ForceUnit.TonForcePerMotor:
                    UnitConvert=(x)=>x*9.80665*1000*MotorCount;
                    ForceUnitLabel="tonf/MM";
                    MaxForce=16/MotorCount;
                    return;
                // KilogramPerTon and the default case, which also catches KilogramPerTonPerMotor,
                // use an identity conversion and break without assigning MaxForce, so MaxForce
                // keeps the value from the previous unit.
                case ForceUnit.KilogramPerTon:
                    ForceUnitLabel="kg/t";
                    UnitConvert=(x)=>x;
                    break;
                default:
                    ForceUnitLabel="";
                    UnitConvert=(x)=>x;
                    break;
                }
            }
        }
    }
}
