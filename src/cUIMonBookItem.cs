/*
 * Scroll-list row for one hero: setData stores the row index and hands the form to updateData,
 * which caches the battle type and passes the form on to the button when one is assigned.
 */
using UnityEngine;

public class cUIMonBookItem : cUIScrollListBase {

	public cUIMonBookItemButton mMonbookItemBtn;

	public int mIndex;																	//아이템 공용 인덱스
	private cBattleType.EBattleType mType;												//배틀 타입
	private DataFormHero mForm;															//DataFormHero

	private int mCnt;

	public void setData(int index, DataFormHero form) {

		this.mIndex = index;

		updateData(form);
	}

	public void updateData(DataFormHero form) 
	{
		this.mForm = form;

		setType();

		if (this.mMonbookItemBtn != null) {
			this.mMonbookItemBtn.setData (form);
		}
	}

	private void setType() {

		this.mType = (cBattleType.EBattleType)this.mForm.battleType;
	}
}
