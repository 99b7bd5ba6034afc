/*
 * Makes a selected object pulse green or red and gives the same highlight to its direct children.
 * OnSelected saves every material color of the renderer, picks the highlight color, paints all
 * materials with it, and then calls OnLinkedSelected on each child that has TouchAnimLinked.
 * OnDeselected writes the saved colors back and calls OnLinkedDeselected. While the object is
 * selected, Update moves one color channel down and up between the 0.25 and 0.8 bounds each frame.
 */
using UnityEngine;

public class TouchAnim : MonoBehaviour
{	
	// Select turns from color
	private int dir = 0;
	private bool isSelected = false;
	/// <summary>
	/// Set in OnSelected; Update reads it to choose whether the green or the red channel is
	/// animated.
	/// </summary>
	Color selectedColor;
	
	/// <summary>
	/// When false, selecting only flips the flag: no colors change, children are not told, and
	/// Update does nothing.
	/// </summary>
	public bool highlightOnSelect = true;
	
	public void OnSelected()
	{
		// A repeated select is ignored, so the saved colors are never overwritten with highlight
		// colors.
		if (isSelected == false)
		{
			isSelected = true;
			
			if (highlightOnSelect)
			{	
				// Store old colors
				oldColors = new Color[renderer.materials.Length];
				
				// Green when there is no Disassemble component or its CanDrag returns true, red
				// otherwise; the same choice is made on every pass of the loop below.
				Disassemble disassembleScript = GetComponent<Disassemble>();
				
				for (int i = 0; i < renderer.materials.Length; i++)
				{
					oldColors[i] = renderer.materials[i].color;
					
					// Start highlighting
					if ((disassembleScript == null) || (disassembleScript && disassembleScript.CanDrag()))
						selectedColor = Color.green;
					else
						selectedColor = Color.red;
					
					renderer.materials[i].color = selectedColor;
				}
				
				
				// Start by fading. From full green (g = 1) the channel falls 0.7 per second,
				// passes 0.25 after about 1.07 s, and then turns back up.
				dir = -1;
				
				// Link them too
				foreach (Transform childTransform in transform)
				{
					// Enumerating a transform visits only its direct children, so deeper
					// descendants are not highlighted.
					TouchAnimLinked linkedTA = childTransform.GetComponent<TouchAnimLinked>();
					if (linkedTA)
						linkedTA.OnLinkedSelected(selectedColor);
				}
			}
		}
	}
	
	public void OnDeselected()
	{
		if (isSelected == true)
		{
			isSelected = false;
			
			if (highlightOnSelect)
			{
				// Return to old colors
				for (int i = 0; i < oldColors.Length; i++)
					renderer.materials[i].color = oldColors[i];
				// Unhighlight linked
				foreach (Transform childTransform in transform)
				{
					TouchAnimLinked linkedTA = childTransform.GetComponent<TouchAnimLinked>();
					if (linkedTA)
						linkedTA.OnLinkedDeselected();
				}
			}
		}
	}
	
	public bool GetSelected()
	{
		return isSelected;
	}
	
	/// <summary>
	/// Starts empty, so the restore loop in OnDeselected writes nothing if no colors were saved.
	/// </summary>
	private Color[] oldColors = new Color[0];
	
	protected void Update()
	{
		if ((isSelected) && highlightOnSelect)
		{
			foreach (Material material in renderer.materials)
			{
				Color col = material.color;
				
				float channel;

				// Only one channel of the highlight color is animated:
				// green for green highlights, red otherwise.
				if (selectedColor == Color.green)
					channel = col.g;
				else
					channel = col.r;
				
				// Reverse at the bounds: below 0.25 the channel rises and above 0.8 it falls.
				// Between them, dir keeps its last value, so the channel sweeps roughly from 0.25
				// to 0.8.
				if (channel < 0.25)
					dir = 1;
				else if (channel > 0.8)
					dir = -1;

				// At 0.7 per second and 60 frames per second, each step is about 0.0117.
				if (selectedColor == Color.green)
					col.g += dir * Time.deltaTime * 0.7f;
				else
					col.r += dir * Time.deltaTime * 0.7f;
				
				material.color = col;
			}
		}
	}
}

// This version only does highlighting, no application scripts attached
// Nor is it directly touchable
public class TouchAnimLinked : MonoBehaviour
{	
	// Select turns from color
	private Color[] oldColors;
	private int dir = 0;
	private bool isSelected = false;
	private Color selectedColor;
	
	/// <summary>
	/// Takes the parent's color so that both pulse in the same hue. Colors are saved and restored
	/// as in TouchAnim, but there is no highlight switch.
	/// </summary>
	public void OnLinkedSelected(Color selectedColor)
	{
		if (isSelected == false)
		{
			isSelected = true;
			
			// Store old colors
			oldColors = new Color[renderer.materials.Length];
			for (int i = 0; i < renderer.materials.Length; i++)
			{
				oldColors[i] = renderer.materials[i].color;
				
				// Start highlighting
				renderer.materials[i].color = selectedColor;
			}
			
			dir = -1;
			
			this.selectedColor = selectedColor;
		}
	}
	
	public void OnLinkedDeselected()
	{
		if (isSelected == true)
		{
			isSelected = false;
			
			// Return to old colors
			for (int i = 0; i < oldColors.Length; i++)
				renderer.materials[i].color = oldColors[i];
		}
	}
	
	public bool GetSelected()
	{
		return isSelected;
	}
	
	/// <summary>
	/// Same bounds and rate as TouchAnim.Update, with its own dir.
	/// </summary>
	protected void Update()
	{
		if (isSelected)
		{
			foreach (Material material in renderer.materials)
			{
				Color col = material.color;
				
				float channel;

				if (selectedColor == Color.green)
					channel = col.g;
				else
					channel = col.r;
				
				if (channel < 0.25)
					dir = 1;
				else if (channel > 0.8)
					dir = -1;

				if (selectedColor == Color.green)
					col.g += dir * Time.deltaTime * 0.7f;
				else
					col.r += dir * Time.deltaTime * 0.7f;
				
				material.color = col;
			}
		}
	}
}
