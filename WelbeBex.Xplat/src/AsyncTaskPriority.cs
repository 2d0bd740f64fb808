namespace WelbeBex.Xplat
{
	/// <summary>
	/// Defines the priority of a background task.
	/// </summary>
	public enum AsyncTaskPriority : short
    {
		/// <summary>
		/// Tasks with this priority will take precedence over tasks with a lower priority.
		/// Using this is discouraged unless the task is in direct response to user input.
		/// </summary>
		High = -4, // UIQueueTaskPriorityHigh

		/// <summary>
		/// The default priority for a task.
		/// </summary>
		Default = 0,

		/// <summary>
		/// This will use one pool of background threads to run, and tasks with higher priorities will always be executed first
		/// </summary>
		Low = 1,

		/// <summary>
		/// Effectively puts the task onto a queue that will only ever execute one task at a time, so concurrent tasks using this priority will not be executed concurrently.
		/// </summary>
		Background = 10 // UIQueueTaskPriorityBackground
	}
}
