using UnityEngine;

public class BackgroundManager : MonoBehaviour
{
    // The sprites for the decoration elements.
    public Sprite[] skySprites;
    public Sprite[] spaceSprites;
	
    // The container where the decoration elements are created.
    public Transform backgroundContainer;
	
	// Number of elements to create in the space.
	public int numberOfElementsInTheSpace;
	
	// The background object to instance.
	public GameObject decorationObject;
	
	// The initial object position.
	private Vector3 elementPosition;
    private Vector3 screenPoint;
	
    void Start()
    {
		// The top right corner of the screen in world units.
		screenPoint = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));

        // Builds 10 sky elements, then 150 space elements.
        for(int i = 0; i < 10; i++)
		{
			CreateElementInTheSky();
		}
		
		for(int i = 0; i < 150; i++)
		{
			CreateElementInTheSpace();
		}
    }
    
	// Creates an element in the sky from a sprite of the corresponding array.
    void CreateElementInTheSky()
    {
        Sprite spriteToLoad = skySprites[Random.Range(0, skySprites.Length)];
	
		// Sets the sprite on the template itself, so each Instantiate copies the sprite chosen
		// just before it.
		decorationObject.GetComponent<SpriteRenderer>().sprite = spriteToLoad;
		
		// Sides alternate by child count: even counts go left, odd counts go right. A band between
		// -x/4 and x/4 stays empty, so a half-width of 8 keeps -2 to 2 clear.
		if(backgroundContainer.transform.childCount%2 == 0)
		{
			elementPosition.x = Random.Range(-screenPoint.x+decorationObject.GetComponent<SpriteRenderer>().bounds.size.x/2, -screenPoint.x/4);
		}
		else
		{
			elementPosition.x = Random.Range(screenPoint.x/4, screenPoint.x-decorationObject.GetComponent<SpriteRenderer>().bounds.size.x/2);
		}
		
		// elementPosition carries over between calls, so each element sits 4 units above the
		// previous one. Starting from y 0, the sky elements land at 4 to 40 and the space elements
		// at 44 to 640.
		elementPosition.y = elementPosition.y+4;
		
        GameObject newObject = Instantiate(decorationObject, elementPosition, Quaternion.identity);
        newObject.SetActive(true);
		
		// Parenting comes last so the next element's child count includes this one.
		newObject.transform.SetParent(backgroundContainer);
    }
	
	// Creates an element in the space from a sprite of the corresponding array.
    void CreateElementInTheSpace()
    {
        Sprite spriteToLoad = spaceSprites[Random.Range(0, spaceSprites.Length)];
	
			decorationObject.GetComponent<SpriteRenderer>().sprite = spriteToLoad;
			
			if(backgroundContainer.transform.childCount%2 == 0)
			{
			elementPosition.x = Random.Range(-screenPoint.x+decorationObject.GetComponent<SpriteRenderer>().bounds.size.x/2, 0);
			}
			else
			{
			elementPosition.x = Random.Range(0, screenPoint.x-decorationObject.GetComponent<SpriteRenderer>().bounds.size.x/2);
			}
			
			elementPosition.y = elementPosition.y+4;
			
		// Space elements get a random rotation. Their two sides meet at x 0 with no gap.
		GameObject newObject = Instantiate(decorationObject, elementPosition, Quaternion.Euler(0, 0, Random.Range(0f, 360f)));
		newObject.SetActive(true);
		
		newObject.transform.SetParent(backgroundContainer);
    }
}
