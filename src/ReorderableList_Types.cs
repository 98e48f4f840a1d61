/*
 * Gives Unity concrete, serializable list types for audio mixer groups, audio clips, missions,
 * road levels and car setups by closing the generic ReorderableList over each element type.
 */
using System;
using GarnoNo;
using UnityEngine;
using UnityEngine.Audio;

[Serializable] public class ReorderableList_AudioMixerGroup : ReorderableList<AudioMixerGroup> { }
[Serializable] public class ReorderableList_AudioClip : ReorderableList<AudioClip> { }

[Serializable] public class ReorderableListBaseMission : ReorderableList<BaseMission> { }

[Serializable] public class ReorderableListLevel : ReorderableList<RoadLevelDetails> { }
[Serializable] public class ReorderableListCar : ReorderableList<CarSetup> { }
