/*
 * Declares an empty class with only a parameterless constructor.
 */
using UnityEngine;

namespace GarnoNo
{
    public class BaseReorderableList
    {
        public BaseReorderableList()
        {
        }
    }
}
