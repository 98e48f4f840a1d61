/*
 * Thin generic wrapper over a public List<T> that forwards indexing, Add, Remove and non-generic
 * enumeration to it; ReorderableListFloat is its Serializable closed form for floats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GarnoNo
{
    public class ReorderableList<T>:BaseReorderableList, IEnumerable
    {
        public List<T> List = new List<T>();

        public T this[int key]
        {
            get { return List[key]; }
            set { List[key]=value; }
        }
    
        public void Add(T element)
        {
            List.Add(element);
        }

        public IEnumerator GetEnumerator()
        {
            return List.GetEnumerator();
        }

        /// <summary>
        /// Removes only the first equal element; an absent element is ignored.
        /// </summary>
        public void  Remove(T element)
        {
            List.Remove(element);
        }
    }

    [System.Serializable]
    public class ReorderableListFloat : ReorderableList<float> { }
}
