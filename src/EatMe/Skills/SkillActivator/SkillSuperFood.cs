namespace EatMe.Skills.SkillActivator
{
    /// <summary>
    /// Food springs up around the fish, which blinks as it does.
    /// </summary>
    public class SkillSuperFood : BaseSkill
    {
        public override SkillType SkillType
        {
            get { return SkillType.FOOD_SPAWNER; }
        }

        protected override void PlaySkillEffectActivatedByMyFish()
        {
            base.PlaySkillEffectActivatedByMyFish();
            Fish.PlaySuperFoodEffect();
        }

        protected override void PlaySkillEffectActivatedByOtherFish()
        {
            Fish.PlaySuperFoodEffect();
        }
    }
}
