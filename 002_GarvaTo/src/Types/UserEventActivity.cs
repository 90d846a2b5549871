namespace GarvaTo.Types
{
    /// <summary>
    /// Defines the types of user activity using sensors.
    /// </summary>
    public enum UserEventActivity
    {
        /// <summary>
        /// The user was not in motion.
        /// </summary>
        None = 0,

        /// <summary>
        /// The user was idle.
        /// </summary>
        Idle = 1,

        /// <summary>
        /// The user was running.
        /// </summary>
        Running = 2,

        /// <summary>
        /// The user was stationary.
        /// </summary>
        Stationary = 3,

        /// <summary>
        /// The user was walking.
        /// </summary>
        Walking = 4,

        /// <summary>
        /// The user was tilting.
        /// </summary>
        Tilting = 5,

        /// <summary>
        /// The user was moving.
        /// </summary>
        Moving = 6,

        /// <summary>
        /// The user was moving in a vehicle.
        /// </summary>
        MovingInVehicle = 7,

        /// <summary>
        /// The user was moving on foot.
        /// </summary>
        MovingOnFoot = 8,

        /// <summary>
        /// The user was moving on a bicycle.
        /// </summary>
        MovingOnBicycle = 9,

        /// <summary>
        /// An unknown activity.
        /// </summary>
        Other = 10
    }
}
