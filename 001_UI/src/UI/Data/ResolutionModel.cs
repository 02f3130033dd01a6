/*
 * Holds the available screen resolutions and an observable index into them. The constructor
 * creates an empty list and a fresh index observable.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI.Data
{
    public class ResolutionModel
    {
        public List<Resolution> Resolutions;
        public Observable<int> CurrentResolutionIndex;

        public ResolutionModel()
        {
            Resolutions = new List<Resolution>();
            CurrentResolutionIndex = new Observable<int>();
        }
    }
}
