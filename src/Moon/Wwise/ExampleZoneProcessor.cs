namespace Moon.Wwise
{
    /// <summary>
    /// Sample processor typed on LZData and EZData. It shows which overrides a ZoneProcessor
    /// subclass must supply.
    /// </summary>
    public class ExampleZoneProcessor : ZoneProcessor<LZData, EZData>
    {
        /// <summary>
        /// validPositionTasksSize gives how many leading entries of positionTasks are in use; the
        /// array may be longer.
        /// </summary>
        protected override void ProcessZoneTasks(ListenerZoneTask[] listenerZoneTasks, EmitterZoneTask[] emitterZoneTasks, PositionSyncTask[] positionTasks, int validPositionTasksSize)
        {
        }

        public override void ResetListenerTracking(ISoundHost listener, ListenerZoneTask[] listenerTasks, PositionSyncTask[] positionTasks)
        {
        }

        public override void DefragmentStructures()
        {
        }
    }
}
