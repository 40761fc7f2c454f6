// The treasure hunt, "TreasureHuntScene": the three tiers on the left; on the right the twenty reward cards, the draw
// button, the gold and the count of draws.
using UnityEngine;

public static partial class Scenes
{
	static void TreasureHuntScene()
	{
		var ui = UIRoot();
		var right = Obj("Right", ui);
		var left = Script<TreasureHuntLeftController>(ui, "Left", l =>
		{
			l.TreasureHuntRightGO = right;
			l.PrimaryGO = Button(l.transform, "Primary");
			l.IntermediateGO = Button(l.transform, "Intermediate");
			l.AdvancedGO = Button(l.transform, "Advanced");
			// Each tier's highlight.
			l.TSPrimaryGO = Obj("PrimaryLight", l.transform);
			l.TSIntermediateGO = Obj("IntermediateLight", l.transform);
			l.TSAdvancedGO = Obj("AdvancedLight", l.transform);
			foreach (var light in new[] { l.TSPrimaryGO, l.TSIntermediateGO, l.TSAdvancedGO }) light.AddComponent<TweenScale>();
		});
		Script<TreasureHuntController>(ui, "TreasureHunt", t => t.LeftGO = left.gameObject);

		// The picked card and the rest are state the panel keeps: its fields are set here one by one.
		var r = right.AddComponent<TreasureHuntRightController>();
		r.LeftGO = left.gameObject;
		r.OkGO = Button(right.transform, "OK");
		r.TragGO = Obj("Centre", right.transform);
		r.DialogGO = Obj("Dialog", right.transform);
		r.DialogGO.AddComponent<TweenScale>();
		r.DialogLabelGO = Part<UILabel>(r.DialogGO.transform, "Label").gameObject;
		r.OkNumGO = Part<UILabel>(right.transform, "Draws").gameObject;
		r.MoneyGO = Part<UILabel>(right.transform, "Gold").gameObject;
		r.ItemsGO = Obj("Items", right.transform);
		// The cards flip (their x scale from 0 to 1) and run one after the other to the centre and back, the last one
		// to the first.
		var cards = new TreasureHuntItemController[20];
		for (int i = 0; i < cards.Length; i++)
		{
			var card = Obj("Item" + (i + 1), r.ItemsGO.transform);
			card.transform.localPosition = new Vector3(i % 5 * 100, -(i / 5) * 100, 0);
			card.AddComponent<BoxCollider>();
			var flip = card.AddComponent<TweenScale>();
			flip.from = new Vector3(0, 1, 1);
			Part<UISprite>(card.transform, "Background");
			Part<UISlicedSprite>(card.transform, "IconBack");
			Part<UIFilledSprite>(card.transform, "ICO");
			Part<UISlicedSprite>(card.transform, "LastBackground");
			cards[i] = card.AddComponent<TreasureHuntItemController>();
			cards[i].RightGO = right;
		}
		for (int i = 0; i < cards.Length; i++) cards[i].NextGO = cards[(i + 1) % cards.Length].gameObject;
	}
}
