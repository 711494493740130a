using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Draws every graphic under this object through one instance of the HSV range material, so the
/// whole icon can be shifted in saturation and value together (saturation -1 turns it gray).
/// Shifts are offsets: 0 and 0 leave the colors as they are.
/// </summary>
public class HSVRangeShaderController : MonoBehaviour
{
	const string MATERIAL_PATH = "Materials/HSVRange";
	const string SATURATION_PROPERTY = "_Saturation";
	const string VALUE_PROPERTY = "_Value";

	public event Action<Material> OnMaterialUpdatedEvent;

	Material material;
	float saturation;
	float value;

	/// <summary>
	/// Safe to call again: the graphics under this object can change (a new fish model), so each
	/// call hands them the material again.
	/// </summary>
	public void Init()
	{
		if (material == null)
		{
			material = new Material(Resources.Load<Material>(MATERIAL_PATH));
		}

		foreach (var graphic in GetComponentsInChildren<Graphic>(true))
		{
			graphic.material = material;
		}

		UpdateMaterial();
	}

	public void SetSaturation(float saturation)
	{
		this.saturation = saturation;
		UpdateMaterial();
	}

	public void SetValue(float value)
	{
		this.value = value;
		UpdateMaterial();
	}

	void UpdateMaterial()
	{
		// Shifts set before Init are kept and applied once the material exists.
		if (material == null)
		{
			return;
		}

		material.SetFloat(SATURATION_PROPERTY, saturation);
		material.SetFloat(VALUE_PROPERTY, value);

		if (OnMaterialUpdatedEvent != null)
		{
			OnMaterialUpdatedEvent(material);
		}
	}
}
