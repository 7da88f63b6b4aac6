/*
 * Checks rule code in isolation: how attribute modifiers combine over base values, the skill grow
 * formula and damage formulas, and weighted random picks. The tests call the library directly,
 * with no player process or server.
 */
using System.Collections.Generic;
using IxneNo.Core;
using ZenroNor;
using Xunit;

namespace Game.Tests
{
    public class RuleTests
    {
        [Fact]
        public void ModifiersApplyInOrderOverTheBaseValue()
        {
            var attrs = new FightAttribute<RoleAttrCollection>();
            int atk = (int)eRoleAttribute.Attack, def = (int)eRoleAttribute.Defense;
            attrs.Base.Update(atk, 100);
            attrs.Base.Update(def, 50);
            attrs.AddModifier(AttrModifier.Create(atk, 20));
            attrs.AddModifier(AttrModifier.Create(atk, 0.5, eAttrModifyMode.PerIncrease));
            attrs.AddModifier(AttrModifier.Create(atk, 2, eAttrModifyMode.Multiply));
            attrs.AddModifier(AttrModifier.Create(def, 10, eAttrModifyMode.BaseOffset));
            var ratio = AttrModifier.Create(def, 0.2, eAttrModifyMode.BaseRatio);
            attrs.AddModifier(ratio);
            attrs.AddModifier(AttrModifier.Create(def, 65, eAttrModifyMode.Min));
            attrs.UpdateAttributes();
            // The expected 340 takes the percent increase on the base 100, giving 50, not on 120,
            // then doubles the sum.
            Assert.Equal((100 + 20 + 50) * 2, attrs.GetFinalAttribute(atk));
            // The Min modifier acts as an upper bound: 70 is brought down to 65.
            Assert.Equal(65, attrs.GetFinalAttribute(def));   // 50 + 10 + 10, capped at 65

            ratio.Recycle();                                   // an inactive modifier is a no-op
            attrs.RemoveModifier(ratio);
            attrs.UpdateAttributes();
            // Without the ratio the sum is 60, under the bound of 65, so it stays; the base attack
            // is still 100, so modifiers never write into Base.
            Assert.Equal(60, attrs.GetFinalAttribute(def));
            Assert.Equal(100, attrs.GetBaseAttribute(atk));
        }

        [Fact]
        public void GrowFormulasAndDamage()
        {
            var f4 = new GrowFormula { F = 4, C = new List<double> { 1, 2, 3 } };
            // The expected values are 1×10²+2×10+3 = 123 and 1×15²+2×15+3 = 258, using the
            // coefficients in order.
            Assert.Equal(100 + 20 + 3, NumericalFormula.CalcSkillGrowValue(7, f4));   // 7 rounds up to 10
            Assert.Equal(225 + 30 + 3, NumericalFormula.CalcSkillGrowValue(10, f4));  // an exact step moves on
            // This formula with a single coefficient gives 0 at level 3.
            Assert.Equal(0, NumericalFormula.CalcSkillGrowValue(3, new GrowFormula { F = 9, C = new List<double> { 1 } }));
            Assert.Equal(100, NumericalFormula.CalcSkillDamage(100, 150, 50, 50, 1.5));
            Assert.Equal(50, NumericalFormula.CalcNormalDamage(100, 100));
        }

        [Fact]
        public void RandomIndexNeverPicksZeroWeights()
        {
            var index = new RandomIndex().Init(new List<double> { 0, 3, 0, 1 });
            var seen = new HashSet<int>();
            // 400 draws leave the weight-1 entry unseen with a chance of (3/4)^400, so both
            // entries with weight appear in practice.
            for (int i = 0; i < 400; i++) seen.Add(index.GetRandom());
            Assert.Equal(new HashSet<int> { 1, 3 }, seen);

            // Removing position 1 shifts later entries down: the weights become 0, 0, 1, so the
            // total is 1 and only index 2 can be drawn.
            index.RemoveItem(1);
            Assert.Equal(1, index.Total);
            for (int i = 0; i < 50; i++) Assert.Equal(2, index.GetRandom());
            // A RandomIndex with no entries returns 0.
            Assert.Equal(0, new RandomIndex().GetRandom());
        }
    }
}
