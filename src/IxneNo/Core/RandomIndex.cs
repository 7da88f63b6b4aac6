/*
 * Picks a random index with probability proportional to its weight. Weights are kept in order
 * along with their running Total. Init replaces them from a list of numbers or IWeight items, and
 * AddItem and RemoveItem edit them. GetRandom draws a value within the total and walks the
 * cumulative sums to find the index. Instances can be taken from and returned to GPool.
 */
using System;
using System.Collections.Generic;

namespace IxneNo.Core
{
    public class RandomIndex
    {
        public List<double> Weights { get; private set; }
        public double Total { get; private set; }

        public RandomIndex()
        {
            Total = 0;
            Weights = new List<double>();
        }
        public void Reset()
        {
            Total = 0d;
            Weights.Clear();
        }
        public static RandomIndex Create()
        {
            // A pooled instance can still hold weights from its last use; the Init methods call
            // Reset first.
            return GPool.I.Pop<RandomIndex>();
        }
        public void Recycle()
        {
            GPool.I.Push(this);
        }

        public RandomIndex Init<T>(List<T> weights) where T : IWeight
        {
            Reset();
            foreach (var item in weights)
            {
                AddItem(item.Weight);
            }
            return this;
        }
        public RandomIndex Init(List<double> weights)
        {
            Reset();
            foreach (var item in weights)
            {
                AddItem(item);
            }
            return this;
        }
        public RandomIndex Init(List<float> weights)
        {
            Reset();
            foreach (var item in weights)
            {
                AddItem(item);
            }
            return this;
        }
        public RandomIndex Init(List<int> weights)
        {
            Reset();
            foreach (var item in weights)
            {
                AddItem(item);
            }
            return this;
        }
        public RandomIndex Init(List<long> weights)
        {
            Reset();
            foreach (var item in weights)
            {
                AddItem(item);
            }
            return this;
        }

        public void AddItem(double weight)
        {
            Total += weight;
            Weights.Add(weight);
        }

        public void RemoveItem(int index)
        {
            // Positive indices past the end are ignored; on removal, Total is reduced so it
            // remains the sum of Weights.
            if (Weights.Count > index)
            {
                Total -= Weights[index];
                Weights.RemoveAt(index);
            }
        }

        public int GetRandom()
        {
            var array = Weights;
            // Draws r from [0, Total) through NextDouble; for example, weights [2, 0, 3] give a
            // Total of 5.
            var r = GRandom.Range(0, Total);
            var current = 0d;
            var index = 0;
            foreach (var item in array)
            {
                current += item;
                // Continuing with [2, 0, 3]: r = 1.5 and r = 2 both pick index 0, while r = 3.4
                // passes the sum of 2 at indices 0 and 1 and picks index 2 at sum 5. The item > 0
                // test keeps a zero weight from being chosen at an exact boundary.
                if (current >= r && item > 0) return index;
                index++;
            }
            // Reached for an empty list or an all-zero total, so callers get 0 even when there are
            // no items.
            return 0;
        }
    }
}
