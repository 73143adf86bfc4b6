/*
 * Drives one tile of a grid puzzle: it holds the tile's type and grid cell, picks a random type
 * (with an occasional wildcard) when initialised, and animates texture and scale each frame. Type
 * 6 is a wildcard that matches any tile by temporarily copying the other tile's type, and
 * RestoreType turns it back into a wildcard. Update runs three independent effects after the
 * pooled base update: a shrink during release, a texture flash between old and new type after a
 * timed type change, and a size pulse. Move advances the tile one cell along z in a shared grid
 * array when that cell is free.
 */
using UnityEngine;

public class ElementCtrl : PoolCtrl
{
    /// <summary>
    /// Types 0 to 5 are ordinary tiles; type 6 is the wildcard tested by IsUnknow.
    /// </summary>
    const int MaxNormalType = 6;
    const int TotalType = 8;
    Vector3 ElementSize = new Vector3(100, 8, 60);
    Vector3 ElementCenter = new Vector3(50, 4, 30);
    public Texture2D[] Textures = new Texture2D[TotalType];
    /// <summary>
    /// Five entries, so Release clamps its type to at most 4.
    /// </summary>
    Color[] Colors = new Color[] { Color.green, Color.blue, Color.white, Color.blue, Color.yellow };

    public Texture2D ReleaseTexture = null;
    public Texture2D ClearTexture= null;

	/// <summary>
	/// Set when a wildcard took another tile's type in IsEquals, so RestoreType knows to turn it
	/// back.
	/// </summary>
	bool m_bChanged;
	int m_kCurType;
	int m_kOldType;
	
    int m_iDifficult;
    PowerupType m_ePowerup;
    public bool Removed;
    public bool Tested;

    float m_fTotalReleaseTime;
    float m_fCurReleaseTime;
    int m_iCurReleaseType;

    float m_fPowerupTime;
    int m_iPowerupFlashCount;
    bool m_bPowerupFlash;

    float m_fScaleTime;
    int m_iScaleFlashCount;
    bool m_bScaleFlash;

    /// <summary>
    /// Random.Range(0, 30) yields 0 to 29, so a new tile is a wildcard about one time in 30.
    /// </summary>
    public int UnknowRate = 30;

    public int x;
    public int z;
    public int GetElementType()
    {
        return m_kCurType;
    }
    public void SetElementType(int _iType, float _fTime)
    {
		m_kOldType = m_kCurType;
        m_kCurType = _iType;
        m_fPowerupTime = _fTime;
        // A zero time shows the new texture at once; a positive time leaves the old one and lets
        // Update flash between old and new until the time runs out.
        if (0f == m_fPowerupTime)
        {
            this.renderer.material.mainTexture = Textures[m_kCurType];
        }
    }

    void SetTempElementType(int _iType)
    {
        m_kCurType = _iType;
        m_bChanged = true;
    }
    public void RestoreType()
    {
        // Only a tile that borrowed a type through IsEquals is reset, back to the wildcard.
        if(m_bChanged)
        {
            m_kCurType = MaxNormalType;
            m_bChanged = false;
        }
    }
    public int Difficult
    {
        set 
        {
            m_iDifficult = value;
            int rand = UnityEngine.Random.Range(0, UnknowRate);
            if(1 == rand)
            {
                m_kCurType = MaxNormalType;
            }
            else
            {
                // The integer Range excludes its upper bound, so difficulty 0 gives types 0 to 2
                // and each step of difficulty adds one more type.
                m_kCurType = Random.Range(0, m_iDifficult + 3);
            }

            this.renderer.material.mainTexture = Textures[m_kCurType];
        }
    }
    public PowerupType Powerup
    {
        get
        {
            return m_ePowerup;
        }
        set
        {
            m_ePowerup = value;
        }
    }
    public bool IsEquals(ElementCtrl _kElement)
    {
        // A wildcard on either side adopts the other tile's type for now and counts as a match;
        // this tile is checked first.
        if(IsUnknow())
        {
            SetTempElementType(_kElement.GetElementType());
            return true;
        }
        else if(_kElement.IsUnknow())
        {
            _kElement.SetTempElementType(GetElementType());
            return true;
        }
        else if(GetElementType() == _kElement.GetElementType())
        {
            return true;
        }

        return false;
    }
    public bool IsUnknow()
    {
        if(MaxNormalType == m_kCurType)
        {
            return true;
        }

        return false;
    }
	public override void Initialize()
	{
		base.Initialize();
		// Setting Difficult picks a random type and texture, so every pooled tile gets a fresh
		// type on reuse.
		Difficult = 0;
        m_bChanged = false;
        renderer.material.SetColor("_Color", Color.white);
        Powerup = PowerupType.PT_NORMAL;
        Removed = false;
        Tested = false;

        m_fPowerupTime = 0f;
        m_iPowerupFlashCount = 0;
        m_bPowerupFlash = false;

        m_fScaleTime = 0f;
        m_iScaleFlashCount = 0;
        m_bScaleFlash = false;

        // Base size is 10 by 6 on x and z; the release and flash code measure from it and return
        // to it.
        this.transform.localScale = new Vector3(10, 1, 6);
	}

    public void Release(float _fReleaseTime, int _iReleaseType)
    {
        base.Release(_fReleaseTime);
        m_fTotalReleaseTime = _fReleaseTime;
        m_fCurReleaseTime = _fReleaseTime;
        
        // Types beyond the color table are clamped to its last index, e.g. 7 becomes 4.
        if(_iReleaseType >= Colors.Length)
        {
            _iReleaseType = Colors.Length - 1;
        }

        m_iCurReleaseType = _iReleaseType;

    }
    public override void Release()
    {
        base.Release();
    }
    public void ScaleFlash(float _fScalseTime)
    {
        m_fScaleTime = _fScalseTime;
    }
    public void SetClearColor()
    {
        renderer.material.mainTexture = ClearTexture;
    }
    void Update()
    {
        // When the base update reports false, none of the effects below run this frame.
        if(false == base.Update())
        {
            return;
        }

        m_fCurReleaseTime -= Time.deltaTime;
        
        if(m_fCurReleaseTime > 0)
        {
            if (m_fCurReleaseTime <= 0)
            {
                m_fCurReleaseTime = 0;
            }
            else
            {
                // fPer rises from 0 to 2 as the release time runs out; halfway, with 0.5 of the
                // time left, it is 1, so type 0 squashes z to 3 while other types shrink to 9 by
                // 5.
                float fPer = (1 - m_fCurReleaseTime / m_fTotalReleaseTime) * 2;
                if (0 == m_iCurReleaseType)
                {
                    this.transform.localScale = new Vector3(10, 1, 6 - fPer * 3);
                }
                else
                {
                    this.transform.localScale = new Vector3(10 - fPer, 1, 6 - fPer);
                }
            }
            
        }

        if(m_fPowerupTime > 0)
        {
            m_fPowerupTime -= Time.deltaTime;
            if(m_fPowerupTime <= 0)
            {
                m_fPowerupTime = 0;
				// Once the flash ends the tile shows its current type, and the old type is made
				// equal to it, so later flashing shows a single texture.
				m_kOldType = m_kCurType;
				this.renderer.material.mainTexture = Textures[m_kCurType];
            }
            else
            {
                // The flash is counted in frames, not seconds: every 15 frames the texture toggles
                // between the new and the previous type.
                m_iPowerupFlashCount ++;
                if(m_iPowerupFlashCount >= 15)
                {
                    m_iPowerupFlashCount = 0;
                    if(m_bPowerupFlash)
                    {
                        m_bPowerupFlash = false;
                        this.renderer.material.mainTexture = Textures[m_kCurType];
                    }
                    else
                    {
                        m_bPowerupFlash = true;
                        this.renderer.material.mainTexture = Textures[m_kOldType];
                    }
                }
            }
        }
        

        m_fScaleTime -= Time.deltaTime;
        if(m_fScaleTime <= 0)
        {
            m_fScaleTime = 0;
            // A flash that ends on the small size goes back to the base size.
            if(m_bScaleFlash)
            {
                m_bScaleFlash = false;
                this.transform.localScale = new Vector3(10, 1, 6);
            }
        }
        else
        {
            m_iScaleFlashCount++;
            // Every 20 frames the tile alternates between base size and 9 by 5 while scale time
            // remains.
            if(m_iScaleFlashCount >= 20)
            {
                m_iScaleFlashCount = 0;
                if(m_bScaleFlash)
                {
                    m_bScaleFlash = false;
                    this.transform.localScale = new Vector3(10, 1, 6);
                }
                else
                {
                    m_bScaleFlash = true;
                    this.transform.localScale = new Vector3(9, 1, 5);
                }
            }
        }
        
    }
    public bool Move(ElementCtrl[,] _kAllElement)
    {
        DebugUtils.Assert(null != _kAllElement);
        if(null == _kAllElement)
        {
            return false;
        }

        // A pending scale flash is cut short and the base size restored before the tile moves.
        if(m_fScaleTime > 0)
        {
            m_fScaleTime = 0;
            this.transform.localScale = new Vector3(10, 1, 6);
        }
        // Grid cell from world position: a tile at x 250 gives (250 - 50) / 100 = 2, and at z 150
        // gives (150 - 30) / 60 = 2.
        x = (int) (transform.position.x - (int)ElementCenter.x) / (int)ElementSize.x;
        z = (int)(transform.position.z - (int)ElementCenter.z) / (int)ElementSize.z;
        // The tile moves only into a free cell at z + 1 inside the grid, updating both the array
        // and its own z so the grid stays in step with the transform.
        if(z + 1< _kAllElement.GetLength(1) && null == _kAllElement[x, z + 1])
        {
			this.transform.Translate(new Vector3(0, 0, ElementSize.z));
            _kAllElement[x, z + 1] = this;
            _kAllElement[x, z] = null;
            z = z + 1;
            return true;
        }

        return false;
    }
}
