namespace Bvets5.Vehicle
{
    public static class Parameters
    {
        public static class NoSection
        {
            public static bool FirstCar { get; set; }
            public static bool LoadCompensating { get; set; }
        }

        #region ## dynamics ##

        public static class Dynamics
        {
            /// <summary>
            /// Overwrites every Dynamics value, so anything assigned before a call is lost.
            /// </summary>
            public static void Initialize()
            {
                Parameters.Dynamics.MotorcarWeight = 35000.0d;
                Parameters.Dynamics.TrailerWeight = 30000.0d;
                Parameters.Dynamics.MotorcarCount = 1.0d;
                Parameters.Dynamics.TrailerCount = 1.0d;
                Parameters.Dynamics.MotorcarInertiaFactor = 0.1d;
                Parameters.Dynamics.TrailerInertiaFactor = 0.05d;
                Parameters.Dynamics.CarLength = 20.0d;
                Parameters.Dynamics.RunningResistanceFactorA = 0.351d;
                Parameters.Dynamics.RunningResistanceFactorB = 9.3d;
                Parameters.Dynamics.RunningResistanceFactorC = 797.0d;
                Parameters.Dynamics.CurveResistanceFactor = 0.0d;
            }

            public static double MotorcarWeight { get; set; }
            public static double TrailerWeight { get; set; }
            public static double MotorcarCount { get; set; }
            public static double TrailerCount { get; set; }
            public static double MotorcarInertiaFactor { get; set; }
            public static double TrailerInertiaFactor { get; set; }
            public static double CarLength { get; set; }
            public static double RunningResistanceFactorA { get; set; }
            public static double RunningResistanceFactorB { get; set; }
            public static double RunningResistanceFactorC { get; set; }
            public static double CurveResistanceFactor { get; set; }
        }

        #endregion

        #region originalParams

        public static class Original
        {
            public static double MainmotorCount { get; set; }
            public static double LoadCompensating { get; set; }
        }

        #endregion

    }
}
