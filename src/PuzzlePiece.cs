/*
 * Tags a puzzle piece with one of five types and a collider.
 */
using UnityEngine;

public class PuzzlePiece : MonoBehaviour
{
	public enum PuzzlePieceType
	{
		SolarPanel = 0,
		WindGenerator = 1,
		Battery = 2,
		WaterPurifier = 3,
		CarbonCapture = 4
	};

	public PuzzlePieceType PieceType;

	public Collider PieceCollider;
}
