using UnityEngine;
public class SSUtil 
{
	// 최대 길이를 제한한 벡터를 반환합니다.
	public static Vector3 TruncateLength(Vector3 vVector, float fMaxLength)
	{
		float fMaxLengthSquared = fMaxLength * fMaxLength;
		float fVectorLengthSquared = vVector.sqrMagnitude;

		if(fVectorLengthSquared <= fMaxLengthSquared) 
		{
			return vVector;
		}
		// This keeps the direction and scales the length down to fMaxLength. For example, (6,8,0)
		// with a max of 5 gives (3,4,0).
		return vVector * (fMaxLength/ vVector.magnitude);
	}
	public static bool IsNeighborhood(SimpleVehicle svSelf, GameObject svOther, float fMinDistance,
									  float fMaxDistance, float fMaxCosAngle)
	{
		// fMaxDistance is not used. The result depends only on the minimum distance and the angle
		// from the forward direction.
		if (svSelf == svOther) 
		{
			return false;
		}
		Vector3 vDirection = svOther.transform.localPosition - svSelf.transform.localPosition;

		float fDistanceSquared = vDirection.sqrMagnitude;
		//최소 거리 범위보다 낮으면 시야 범위 밖
		if (fDistanceSquared < fMinDistance * fMinDistance) return false;

		Vector3 vDirectionNormal = vDirection.normalized;
				
		Vector3 vForwardNormal = svSelf.transform.forward;
		float fDotAngle = Vector3.Dot(vForwardNormal, vDirectionNormal);
		// fMaxCosAngle is a cosine, so a larger value means a narrower cone. A value of 0.5
		// accepts targets within 60 degrees of forward.
		if (fDotAngle > fMaxCosAngle) 
		{
			return true;
		}
		return false;
	}
	
	//거리에 따른 비율로, 중간값을 구한다.
	public static float InterpolateF(float fAlpha, float fX0, float fX1)
	{
		return fX0 + (fX1 - fX0) * fAlpha;
	}

	//플로트 절대값을 반환
	public static float UFloat(float f)
	{
		if(f < 0) return -f;
		return f;
	}
	
	//y축은 무시하고, 2차원 평면의 x z 축으로 투영(프로젝션)한 벡터를 반환한다.
	public static Vector3 ProjVectorY(Vector3 vVector)
	{
		return new Vector3(vVector.x, 0f, vVector.z);
	}
	
	//y축을 기준으로 fAngleBegin도에서 fAngleEnd도 까지 회전한 임의의 벡터를 반환
	public static Vector3 RandomVectorPlaneY(Vector3 vDir, float fAngleBegin, float fAngleEnd)
	{
		Vector3 vNewDir = new Vector3(vDir.x, 0f, vDir.z);
		vNewDir.Normalize();

		//각도가 (-)인지 (+)인지 정한다.
		float fAngle = Random.Range(fAngleBegin, fAngleEnd)  * RandomSign();
		
		//축과 양을 기준으로 회전을 수행한다.
		return Quaternion.AngleAxis(fAngle, Vector3.up) * vNewDir;
	}
	
	//랜덤으로 부호를 반환
	public static float RandomSign()
	{
		return RandomBool()? 1f : -1f;
	}
	
	//랜덤으로 True나 False를 반환
	public static bool RandomBool()
	{
		return Random.value > 0.5f;	
	}

	public static Vector3 CalculatePossibleTarget(Vector3 vPosition,
												  Vector3 vDirection, Vector3 vStart,
												  Vector3 vEnd, float fMinDist)
	{
		//랜덤한 어항 내부위치를 반환한다.
		Vector3 vNextPosition = new Vector3(Random.Range(vStart.x, vEnd.x),
											Random.Range(vStart.y, vEnd.y),
											Random.Range(vStart.z, vEnd.z));
		//목표위치와 현재위치사이의 거리값을 반환한다.
		Vector3 vDistance = vNextPosition - vPosition;

		//목표위치에서의 거리값이 적다면 다시 계산을한다.
		while(vDistance.magnitude < fMinDist)
		{
			vNextPosition = new Vector3(Random.Range(vStart.x, vEnd.x),
											Random.Range(vStart.y, vEnd.y),
											Random.Range(vStart.z, vEnd.z));
			vDistance = vNextPosition - vPosition;
		}
		return vNextPosition;
	}
	
	//어항 내부에 있는지를 확인, true, false로 반환함.
	public static bool IsIn(Vector3 vPosition, Vector3 vStart, Vector3 vEnd)
	{
		//어항 내부에 있으면 true
		if(vPosition.x > vStart.x && vPosition.x < vEnd.x
			&& vPosition.y > vStart.y && vPosition.y < vEnd.y
			&& vPosition.z > vStart.z && vPosition.z < vEnd.z)
			return true;
		return false;
	}
	
	//string to int, 문자열 숫자를 숫자로 바꿔주는 함수.
	public static int Str2Int(string sStr)
	{
		int nRet = 0;
		for (int i = 0; i < sStr.Length; ++i)
		{
			// Each digit is weighted by a power of ten, so "407" gives 4*100 + 0*10 + 7 = 407. A
			// non-digit character gives a wrong value rather than an error.
			nRet += (int)Mathf.Pow(10, sStr.Length - i - 1) * (sStr[i] - '0');
		}
        return nRet;
	}

	//숫자인지를 확인, 문자열을 확인함.
	public static bool IsNumber(string sStr)
	{
		//문자열중에 글자가 0<->10사이에 있는지를 검색후
		//똑같다면, 숫자이므로 true
		for(int i=0; i<sStr.Length;++i)
		{
			if(sStr[i] >= '0' && sStr[i] <= '9')
				continue;
			else
				return false;
		}
		return true;
	}

	//문자열에서 수식계산(더하기, 곱하기 만) 
	public static int CalcValueFromString(string sXmlValue)
	{
		int iValue = 0;

        // The input must be a single integer or "a + b" or "a * b" with single spaces. A part that
        // is not all digits is read as a stat name. Any other operator or shape gives 0.
        string[] temp = sXmlValue.Split(' ');

        if (temp.Length == 1)
        {
            iValue = int.Parse(temp[0]);
        }
        else if (temp.Length == 3)
        {
            int n1 = 0;
            int n2 = 0;

			{
				if (SSUtil.IsNumber(temp[0]))
					n1 = int.Parse(temp[0]);
				else
					n1 = StatManager.shared.getStatValue(temp[0]);

				if (SSUtil.IsNumber(temp[2]))
					n2 = int.Parse(temp[2]);
				else
					n2 = StatManager.shared.getStatValue(temp[2]);
			}
			
            if (temp[1] == "+")
                iValue = n1 + n2;
            else if (temp[1] == "*")
                iValue = n1 * n2;
            else
                iValue = 0;
        }
        else
        {
            iValue = 0;
        }

		return iValue;
	}
	
	// 16 9 비율의 화면으로 간다.
	public static int getRatioValueToInt(float fValue)
	{
		// Values are scaled from a 960-pixel-wide layout and rounded up to an even number. For
		// example, 10 on a 1440-wide screen becomes 15, which is then rounded to 16.
		int returnValue = Mathf.CeilToInt(fValue * (Screen.width / 960.0f));
		
        return (returnValue %2 == 1) ? returnValue + 1 : returnValue;
	}

	public static float getRatioValueToFloat(float fValue)
	{
		return fValue * (Screen.width / 960.0f);
	}
	
}
