/*
 * Value types for equipment stats and crafting or leasing data. EquipItemStats holds six float
 * characteristics with component-wise addition and subtraction, which are also reachable through
 * the IItemStats Add and Substract methods. Recipe bundles material requirements with a price id,
 * hard and soft currency costs and an arsenal category, and formats them as text. LeaseRecipe
 * turns a duration in seconds into a TimeSpan, and ExtractorInfo pairs an id with a slot. Property
 * setters are private, so values are set in constructors or in operators inside the type.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GameClient.UI.MainMenu;

namespace GameClient.UI.MainMenu
{
    public struct EquipItemStats : IItemStats
    {
        /// <summary>
        /// Chaining to this() zero-initializes the struct, which lets the auto-property setters run
        /// inside the constructor under the definite-assignment rules.
        /// </summary>
        public EquipItemStats(float characteristic1, float characteristic2, float characteristic3, float characteristic4,
                              float characteristic5, float characteristic6) : this()
        {
            this.characteristic1 = characteristic1;
            this.characteristic2 = characteristic2;
            this.characteristic3 = characteristic3;
            this.characteristic4 = characteristic4;
            this.characteristic5 = characteristic5;
            this.characteristic6 = characteristic6;
        }

        public float characteristic1 { get; private set; }
        public float characteristic2 { get; private set; }
        public float characteristic3 { get; private set; }
        public float characteristic4 { get; private set; }
        public float characteristic5 { get; private set; }
        public float characteristic6 { get; private set; }

        /// <summary>
        /// Each characteristic is subtracted from its counterpart. For example, characteristic1 of
        /// 5 minus 2 gives 3. The order of the initializer entries has no effect because each
        /// property is assigned independently.
        /// </summary>
        public static EquipItemStats operator -(EquipItemStats stats1, EquipItemStats stats2)
        {
            return new EquipItemStats() {
                characteristic1 = stats1.characteristic1 - stats2.characteristic1,
                characteristic4 = stats1.characteristic4 - stats2.characteristic4,
                characteristic3 = stats1.characteristic3 - stats2.characteristic3,
                characteristic5 = stats1.characteristic5 - stats2.characteristic5,
                characteristic2 = stats1.characteristic2 - stats2.characteristic2,
                characteristic6 = stats1.characteristic6 - stats2.characteristic6
            };
        }

        /// <summary>
        /// The same component-wise scheme as subtraction, so adding a delta from operator - back
        /// onto the second operand restores the first operand's values, up to float rounding.
        /// </summary>
        public static EquipItemStats operator +(EquipItemStats stats1, EquipItemStats stats2)
        {
            return new EquipItemStats() {
                characteristic1 = stats1.characteristic1 + stats2.characteristic1,
                characteristic4 = stats1.characteristic4 + stats2.characteristic4,
                characteristic3 = stats1.characteristic3 + stats2.characteristic3,
                characteristic5 = stats1.characteristic5 + stats2.characteristic5,
                characteristic2 = stats1.characteristic2 + stats2.characteristic2,
                characteristic6 = stats1.characteristic6 + stats2.characteristic6
            };
        }

        /// <summary>
        /// The argument is unboxed to EquipItemStats, so any other IItemStats implementation raises
        /// InvalidCastException and null raises NullReferenceException. The struct result is boxed
        /// back as IItemStats.
        /// </summary>
        public IItemStats Add(IItemStats stats2)
        {
            return this + (EquipItemStats)stats2;
        }

        /// <summary>
        /// Uses the same cast as Add, so it fails the same way for a non-EquipItemStats argument.
        /// </summary>
        public IItemStats Substract(IItemStats stats2)
        {
            return this - (EquipItemStats)stats2;
        }
    }

    public struct Recipe
    {
        public Recipe(MaterialAmount[] materialRequirements, int arsenalCategory, ulong priceId, int hardCurrency, int softCurrency) : this()
        {
            MaterialRequirements = materialRequirements;
            ArsenalCategory = arsenalCategory;
            PriceId = priceId;
            HardCurrency = hardCurrency;
            SoftCurrency = softCurrency;
        }

        public MaterialAmount[] MaterialRequirements { get; private set; }

        public int ArsenalCategory { get; private set; }

        public int HardCurrency { get; private set; }

        public int SoftCurrency { get; private set; }

        public ulong PriceId { get; private set; }

        /// <summary>
        /// Writes a header with the price id, costs and category, then adds one line per material
        /// entry. A default Recipe has a null MaterialRequirements, and the foreach loop then
        /// throws NullReferenceException.
        /// </summary>
        public override string ToString()
        {
            string result = string.Format("Recipe: \nPriceId = {0};\nHardCurrencyCost = {1};\nSoftCurrencyCost = {2};\nArsenalCategory = {3};\n",
                                          PriceId, HardCurrency, SoftCurrency, ArsenalCategory);
            foreach (var material in MaterialRequirements)
                result += string.Format("{0}: Price = {1}(amount = {2})\n", material.Name, material.Price.PriceId, material.Amount.ToString());
            return result;
        }
    }

    public struct LeaseRecipe
    {
        /// <summary>
        /// duration is read as seconds: TimeSpan(0, 0, duration) sets hours and minutes to zero, so
        /// 3600 becomes one hour and 90 becomes one minute thirty seconds.
        /// </summary>
        public LeaseRecipe(int currencyAmount, int duration, ulong priceId) : this()
        {
            this.CurrencyAmount = currencyAmount;
            this.Duration = new TimeSpan(0, 0, duration);
            this.PriceId = priceId;
        }

        public ulong PriceId { get; private set; }

        public int CurrencyAmount { get; private set; }

        public TimeSpan Duration { get; private set; }
    }

    public struct ExtractorInfo
    {
        public ulong id;
        public int slot;

        /// <summary>
        /// Both fields are assigned, as a struct constructor requires before it returns.
        /// </summary>
        public ExtractorInfo(ulong id, int slot)
        {
            this.id = id;
            this.slot = slot;
        }
    }
}
