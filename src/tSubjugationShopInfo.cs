/*
 * Tracks a selected subjugation buff type and derives its gold price from a named constant per
 * type. Init resets the type to None, for which NeedGold returns 0.
 */
using System;
using LitJson;


		public class tSubjugationShopInfo
		{
			public int NeedGold
			{
				get
				{
					// Each buff type has its own price constant; None, or any value without a
					// case, falls through to 0.
					switch( Type )
					{
						case EType.AtkUp:	return cDataUtil.GetConstant("subjugation_buff_price_atk");
						case EType.DefUp:	return cDataUtil.GetConstant("subjugation_buff_price_def");
						case EType.HpUp:	return cDataUtil.GetConstant("subjugation_buff_price_hp");
					}

					return 0;
				}
			}

			public EType Type
			{
				get
				{
					return mType;
				}

				set
				{
					mType = value;
				}
			}



			public void Init()
			{
				Type = EType.None;
			}

			public enum EType
			{
				None		=	0,
				AtkUp,
				DefUp,
				HpUp,
			}

			EType mType;
		}
