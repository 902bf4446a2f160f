using UnityEngine;

/// <summary>
/// Rarity stars of a unit or equipment thumbnail. Its children are the star sprites "Star1" to
/// "Star5", and only the first rhea of them are shown.
/// </summary>
public class UnitStars : MonoBehaviour
{
	// レア度の最大
	private const int MAX = 5;

	private int rhea;

	public void SetRhea(int rhea)
	{
		this.rhea = rhea;
		for (int i = 1; i <= MAX; i++)
		{
			GetStar(i).gameObject.SetActive(i <= rhea);
		}
	}

	public void SetDepth(int depth)
	{
		for (int i = 1; i <= MAX; i++)
		{
			GetStar(i).depth = depth;
		}
	}

	/// <summary>
	/// The shown stars shrink to nothing at once and then pop in one after another, so the tween
	/// must be played soon after this call.
	/// </summary>
	public AbstractGoTween Play()
	{
		GoTweenChain chain = Factory.GoChain();
		for (int i = 1; i <= rhea; i++)
		{
			GameObject star = GetStar(i).gameObject;
			star.transform.SetLocalScaleXY(0f, 0f);
			chain.append(SGTweener.Scale(star, 0.15f, 1f));
		}
		return chain;
	}

	private UISprite GetStar(int no)
	{
		return transform.Find<UISprite>("Star" + no.ToString());
	}
}
