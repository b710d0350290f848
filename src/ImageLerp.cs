/*
 * Shows one sprite from ImagesList on the attached Image, picking it by a 0–1 Value that maps
 * linearly onto the list's indexes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ImageLerp : MonoBehaviour 
{
    public List<Sprite> ImagesList;
    [Range(0f, 1f)]
    public float CurrentFrame = 0f;
    Image _image;

    float currentValue = 0;
    public float Value
    {
        get 
        {
            return currentValue;
        }
        set
        {
            // Needs Start to have run first, because the setter writes through _image, which Start
            // assigns.
            currentValue = value;
            currentValue = Mathf.Clamp01(currentValue);
            // The int cast truncates: with 5 sprites and Value 0.6, Lerp gives 2.4, so index 2
            // shows; only Value 1 reaches the last sprite.
            int indexToShow = (int)Mathf.Lerp(0, ImagesList.Count - 1, currentValue);
            _image.sprite = ImagesList[indexToShow];
        }
    }
	
	void Start () 
    {
        currentValue = 0;
        _image = GetComponent<Image>();
        _image.sprite = ImagesList[0];
    }

    void OnValidate()
    {
        
    }
}
