/*
 * Wraps story table rows in objects the dialog UI can read. cStoryGroupData holds one story type's
 * array of group rows and a cursor; CurrentForm returns null when the array is missing or the
 * cursor is out of range. cStoryDataBase defines the fields every scene shares. The normal, letter
 * and narration subclasses each set select_type to a cStoryDialogBox constant in their constructor
 * and are filled by setData from their form. Several getters choose one of three text or sound
 * variants from the lord's lordInfoNo, and fall back to the first entry when no lord info is
 * loaded.
 */
using UnityEngine;

#region Data

/// <summary>
/// DataFormStoryGroup[] 를 이용하여 대화식으로 사용할 수 있는 클래스, 
/// Nomal, Letter, Narration 데이터 제공
/// </summary>
public class cStoryDialogData
{
    //////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //
    // 인터페이스

    public class cStoryGroupData
    {
        private int mStoryType;
        public int StoryType => mStoryType;
        
        private DataFormStoryGroup[] mForms;
        public DataFormStoryGroup[] Forms => mForms;
        
        /// <summary>
        /// The setter does no bounds check; range checks happen only in CurrentForm.
        /// </summary>
        private int mCurrentIndex;
        public int CurrentIndex
        {
            get
            {
                return mCurrentIndex;
            }
            set
            {
                mCurrentIndex = value;
            }
        }
        public DataFormStoryGroup CurrentForm
        {
            get
            {
                if (mForms == null) return null;
                // For example, with 3 forms a cursor of 3 or -1 returns null rather than throwing.
                if (mCurrentIndex < 0 || mCurrentIndex >= mForms.Length) return null;
                return mForms[mCurrentIndex];
            }
        }
        
        public cStoryGroupData( int story_type, DataFormStoryGroup[] form_array )
        {
            setData( story_type, form_array );
        }
        
        /// <summary>
        /// form_array 를 넣고 데이터 갱신
        /// </summary>
        public void setData( int story_type, DataFormStoryGroup[] form_array )
        {
            mStoryType = story_type;
            mForms = form_array;
            // Loading a new array always puts the cursor back at the first row.
            mCurrentIndex = 0;
        }
    }
    
    public void Init()
    {
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //
    // DataFormStoryGroup 을 이용해 UI에 사용 할 수 있는 데이터 제작

    /// <summary>
    /// 이야기형 장면 (공통)
    /// </summary>
    public abstract class cStoryDataBase
    {
        /// <summary>
        /// Set by each subclass constructor so the UI can tell the three scene kinds apart.
        /// </summary>
        public int select_type;
        public int story_no;
        public int list_index;
        public int sound_loop;
        
        /// <summary>
        /// Each subclass reads these from its own form. talk_speed and sound_play add logic of
        /// their own.
        /// </summary>
        public abstract int talk_color { get; }
        public abstract int talk_speed { get; }
        public abstract int bg_color { get; }
        public abstract int bg_alpha { get; }
        public abstract string bg_image_name { get; }
        public abstract int start_delay { get; }
        public abstract int sound_play { get; }
    }

    /// <summary>
    /// 이야기형 장면 (일반)
    /// </summary>
    public class cStoryNormalData : cStoryDataBase
    {
        private DataFormStoryNormal mForm;
        public DataFormStoryNormal Form => mForm;
        
        public int hero_info_no
        {
            get
            {
                // Special values. For -1, the lord's ippn_hero_info_no is used, or the fixed 1237
                // when no lord info is loaded. For -2, the tutorial partner is used, and for -999
                // the tutorial hero. Any other value is returned unchanged.
                if (mForm.hero_info_no == -1)
                {
                    // 영웅 정보 없음
                    if (GlobalData.Instance.LordInfo == null || GlobalData.Instance.LordInfo.Form == null)
                    {
                        return 1237;
                    }
                    // 계승 영웅에 따라서 바꾸어준다.
                    return GlobalData.Instance.LordInfo.Form.ippn_hero_info_no;
                }
                else if( mForm.hero_info_no == -2 )
                {
                    // 튜토리얼 중 c1 튜토리얼의 경우 서포터가 다를 수 있다.
                    return cTutorialManager.Instance.GetPartnerHeroInfoNo();
                }
                else if (mForm.hero_info_no == -999)
                {
                    return cTutorialManager.Instance.GetTutorialHeroInfoNo();
                }
                return mForm.hero_info_no;
            }
            
        }

        public string name { get { return mForm.name; } }

        public string longText
        {
            get
            {
                // The variant index is (lordInfoNo - 999) % 3. For example, 1000 gives 1, 1001
                // gives 2 and 1002 gives 0. It stays within 0 to 2 only when lordInfoNo is at
                // least 999, and talk needs three entries.
                if (mForm.hero_info_no == -1 || mForm.hero_info_no == -999 || mForm.hero_info_no == -2)
                {
                    // 영웅 정보 없음
                    if (GlobalData.Instance.LordInfo == null || GlobalData.Instance.LordInfo.Form == null)
                    {
                        return mForm.talk[0];
                    }
                    // 계승 영웅에 따라서 바꾸어준다.
                    return mForm.talk[(GlobalData.Instance.LordInfo.Form.lordInfoNo - 999) % 3];
                }

                return mForm.talk[0];
            }
        }
        
        public override int talk_color
        {
            get
            {
                return mForm.talk_color;
            }
        }
        
        public override int talk_speed
        {
            get
            {
                // A stored speed of 0 means the default of 20. Every other value, negative ones
                // included, passes through.
                if (mForm.talk_speed == 0) return 20;
                return mForm.talk_speed;
            }
        }
        
        public override int bg_color
        {
            get
            {
                return mForm.bg_color;
            }
        }
        
        public override int bg_alpha
        {
            get
            {
                return mForm.bg_alpha;
            }
        }
        
        public override string bg_image_name
        {
            get
            {
                return mForm.bg_image_name;
            }
        }
        
        public override int start_delay
        {
            get
            {
                return mForm.start_delay;
            }
        }
        
        public float shake_x
        {
            get
            {
                return mForm.shake_x;
            }
        }

        public float shake_y
        {
            get
            {
                return mForm.shake_y;
            }
        }

        public int shake_time
        {
            get
            {
                return mForm.shake_time;
            }
        }

        public override int sound_play
        {
            get
            {
                // Uses the same index as longText, so the chosen sound matches the chosen text.
                // sound_play needs three entries as well.
                if (mForm.hero_info_no == -1 || mForm.hero_info_no == -999 || mForm.hero_info_no == -2)
                {
                    // 영웅 정보 없음
                    if (GlobalData.Instance.LordInfo == null || GlobalData.Instance.LordInfo.Form == null)
                    {
                        return mForm.sound_play[0];
                    }
                    // 계승 영웅에 따라서 바꾸어준다.
                    return mForm.sound_play[(GlobalData.Instance.LordInfo.Form.lordInfoNo - 999) % 3];
                }

                return mForm.sound_play[0];
            }
        }

        public cStoryNormalData()
        {
            // The kind is fixed at construction. setData does not change it.
            this.select_type = cStoryDialogBox.STORY_NORMAL;
        }
        
        /// <summary>
        /// Copies the shared fields into the base class and keeps the form for every other getter.
        /// Until it is called, mForm is null and those getters throw.
        /// </summary>
        public void setData(DataFormStoryNormal form)
        {
            mForm = form;
            story_no = form.story_no;
            list_index = form.list_index;
            sound_loop = form.sound_loop;
        }
    }
    
    /// <summary>
    /// 이야기형 장면 (서신)
    /// </summary>
    public class cStoryLetterData : cStoryDataBase
    {
        private DataFormStoryLetter mForm;
        public DataFormStoryLetter Form => mForm;

        public string name { get { return mForm.name; } }

        public string longText 
        {
            get
            {
                // A letter picks its variant when talk_type is 1, not from a special hero number.
                if (mForm.talk_type == 1)
                {
                    // 영웅 정보 없음
                    if (GlobalData.Instance.LordInfo == null || GlobalData.Instance.LordInfo.Form == null)
                    {
                        return mForm.talk[0];
                    }
                    // 계승 영웅에 따라서 바꾸어준다.
                    return mForm.talk[(GlobalData.Instance.LordInfo.Form.lordInfoNo - 999) % 3];
                }

                return mForm.talk[0];
            }
        }
        
        public override int talk_color
        {
            get
            {
                return mForm.talk_color;
            }
        }
        

        public override int talk_speed
        {
            get
            {
                // Same default of 20 as the other scene kinds.
                if (mForm.talk_speed == 0) return 20;
                return mForm.talk_speed;
            }
        }
        
        public override int bg_color
        {
            get
            {
                return mForm.bg_color;
            }
        }
        
        public override int bg_alpha
        {
            get
            {
                return mForm.bg_alpha;
            }
        }
        
        public override string bg_image_name
        {
            get
            {
                return mForm.bg_image_name;
            }
        }
        
        public override int start_delay
        {
            get
            {
                return mForm.start_delay;
            }
        }
        
        public override int sound_play
        {
            get
            {
                // Uses the same condition and index as longText.
                if (mForm.talk_type == 1)
                {
                    // 영웅 정보 없음
                    if (GlobalData.Instance.LordInfo == null || GlobalData.Instance.LordInfo.Form == null)
                    {
                        return mForm.sound_play[0];
                    }
                    // 계승 영웅에 따라서 바꾸어준다.
                    return mForm.sound_play[(GlobalData.Instance.LordInfo.Form.lordInfoNo - 999) % 3];
                }
                
                return mForm.sound_play[0];
            }
        }
        
        public cStoryLetterData()
        {
            this.select_type = cStoryDialogBox.STORY_LETTER;
        }
        
        public void setData(DataFormStoryLetter form)
        {
            mForm = form;
            story_no = form.story_no;
            list_index = form.list_index;
            sound_loop = form.sound_loop;
        }
    }
    
    /// <summary>
    /// 이야기형 장면 (내래이션)
    /// </summary>
    public class cStoryNarrationData : cStoryDataBase
    {
        private DataFormStoryNarration mForm;
        public DataFormStoryNarration Form => mForm;
        
        public bool IsSupporterTalk()
        {
            // "0" marks an empty entry. Only when all three entries are filled is the row treated
            // as supporter talk, so talk must have at least three elements.
            return mForm.talk[0] != "0" && mForm.talk[1] != "0" && mForm.talk[2] != "0";
        }

        public string longText
        {
            get
            {
                if (IsSupporterTalk())
                {
                    // 영웅 정보 없음
                    if (GlobalData.Instance.LordInfo == null || GlobalData.Instance.LordInfo.Form == null)
                    {
                        return mForm.talk[0];
                    }
                    // 계승 영웅에 따라서 바꾸어준다.
                    return mForm.talk[(GlobalData.Instance.LordInfo.Form.lordInfoNo - 999) % 3];
                }

                return mForm.talk[0];
            }
        }

        /// <summary>
        /// Supporter talk has no short text and returns "0". Otherwise the short text is the second
        /// entry.
        /// </summary>
        public string shortText
        {
            get
            {
                if (IsSupporterTalk())
                {
                    return "0";
                }

                return mForm.talk[1];
            }
        }
        
        public override int talk_color
        {
            get
            {
                return mForm.talk_color;
            }
        }
        

        public override int talk_speed
        {
            get
            {
                // A speed of 0 again maps to 20.
                if (mForm.talk_speed == 0) return 20;
                return mForm.talk_speed;
            }
        }
        
        public override int bg_color
        {
            get
            {
                return mForm.bg_color;
            }
        }
        
        public override int bg_alpha
        {
            get
            {
                return mForm.bg_alpha;
            }
        }
        
        public override string bg_image_name
        {
            get
            {
                return mForm.bg_image_name;
            }
        }
        
        public override int start_delay
        {
            get
            {
                return mForm.start_delay;
            }
        }
        
        /// <summary>
        /// Only narration scenes carry a talk background value.
        /// </summary>
        public int talk_bg
        {
            get
            {
                return mForm.talk_bg;
            }
        }

        public override int sound_play
        {
            get
            {
                // Chosen the same way as longText, so the sound follows the same variant.
                if (IsSupporterTalk())
                {
                    // 영웅 정보 없음
                    if (GlobalData.Instance.LordInfo == null || GlobalData.Instance.LordInfo.Form == null)
                    {
                        return mForm.sound_play[0];
                    }
                    // 계승 영웅에 따라서 바꾸어준다.
                    return mForm.sound_play[(GlobalData.Instance.LordInfo.Form.lordInfoNo - 999) % 3];
                }

                return mForm.sound_play[0];
            }
        }
        
        public cStoryNarrationData()
        {
            this.select_type = cStoryDialogBox.STORY_NARRATION;
        }
        
        public void setData(DataFormStoryNarration form)
        {
            // Like the other setData methods, this must run before any getter that reads mForm.
            mForm = form;
            story_no = form.story_no;
            list_index = form.list_index;
            sound_loop = form.sound_loop;
        }
    }
}

#endregion
