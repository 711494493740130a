namespace EatMe.DeathEffect
{
    /// <summary>
    /// What a pooled death effect is set up with: the id of the eater whose death it shows.
    /// </summary>
    public class DeathData
    {
        public long id;
    }
}
