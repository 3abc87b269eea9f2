/*
 * Pools button instances. Take reuses a hidden instance from the stack, or creates one with the
 * supplied factory, and records it as in use. HideAll returns every used item to the stack,
 * reparenting it under the pool transform and calling its hide hook.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameClient.UI.MainMenu
{
    public class PrefabButtonsManager<T>
        where T : IPrefabButton
    {
        private Func<T> createNewButton;
        private Stack<T> unusedStack = new Stack<T>();
        private List<T> usedList = new List<T>();
        private Transform poolParentTransform;

        public int UsedPrefabsCount { get { return usedList.Count; } }

        public PrefabButtonsManager(Transform poolParentTransform, Func<T> CreateButtonMethod)
        {
            this.poolParentTransform = poolParentTransform;
            this.createNewButton = CreateButtonMethod;
        }

        public T Take()
        {
            if (unusedStack.Count == 0)
            {
                usedList.Add(createNewButton());
            }
            else
            {
                usedList.Add(unusedStack.Pop());
            }

            return usedList[usedList.Count - 1];
        }

        public T TakeUsed(int idx)
        {
            // Throws for an index outside the used list, which means any index while the list is
            // empty.
            if (idx < 0 || idx > usedList.Count - 1)
            {
                throw new IndexOutOfRangeException(
                    "There aren't items of type '" + typeof(T).ToString() + 
                    "'added into the arsenal (check the items of this category in the database)");
            }

            return usedList[idx];
        }

        public void AddItemIntoPool(T item)
        {
            // Pushes the item without reparenting it or calling its hide hook.
            unusedStack.Push(item);
        }

        public void HideAll()
        {
            // Moving items from the end leaves the first-used item on top of the stack: used A, B,
            // C are pushed as C, B, A, and later Takes return A, B, C in that order.
            while (usedList.Count != 0)
            {
                unusedStack.Push(usedList[usedList.Count - 1]);
                usedList.RemoveAt(usedList.Count - 1);

                unusedStack.Peek().Transform.SetParent(poolParentTransform, false);
                unusedStack.Peek().OnPrefabHide();
            }
        }
    }
}
