namespace Spine {
	/// <summary>
	/// Applies the keys between lastTime and time, weighted by alpha.
	/// </summary>
	public interface Timeline {
		/// <param name="events">May be null to not collect fired events.</param>
		void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> events, float alpha);
	}
}
