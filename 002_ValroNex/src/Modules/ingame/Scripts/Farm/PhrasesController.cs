/*
 * Scene-scoped helper that lets an animal view show a speech phrase only when its position is
 * inside the camera view; off-camera animals get CanNotSayPhrase instead. One overload picks a
 * random phrase from the injected AnimalPhrases by phrase type and animal type; the other passes a
 * text key straight through.
 */
using System;
using Discord;
using DG.Tweening;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityDI;

namespace ValroNex.Farm
{
    [InjectableObject(InjectableScope.Scene)]
    public class PhrasesController
    {
        [Dependency]
        protected Settings.AnimalPhrases phrases;

        [Dependency]
        protected Reference<Camera.CameraController> cameraController;

        public void AnimalSayPhrase(MapObjects.Animals.AnimalView speakingAnimal, Info.AnimalType phraseAnimalType, Settings.AnimalPhrases.PhraseType type, Action onFinish)
        {
			// A null animal does nothing, and onFinish is not called.
			if (speakingAnimal != null && cameraController.Value.IsInCamera(speakingAnimal.transform.position))
			{
				string phraseText = phrases.GetRandomPhrase(type, phraseAnimalType);

				speakingAnimal.SayPhrase(phraseText, onFinish);
			}
			else if (speakingAnimal != null)
			{
				speakingAnimal.CanNotSayPhrase();
			}
        }
        
        public void AnimalSayPhrase(MapObjects.Animals.AnimalView animal, string textKey, Action onFinish)
        {
			if (animal != null && cameraController.Value.IsInCamera(animal.transform.position))
			{
				animal.SayPhrase(textKey, onFinish);
			}
			else if (animal != null)
			{
				animal.CanNotSayPhrase();
			}
        }
    }
}
