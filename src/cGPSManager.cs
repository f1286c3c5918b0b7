// The game's GPS wrapper: asks the device's location service for one position and downloads the map images around it.
using UnityEngine;
using System.Collections;
using System.Globalization;

public class cGPSManager : MonoBehaviour
{
	/// <summary>
	/// Name of the scene object that Instance looks up, and creates when it is absent.
	/// </summary>
	const string NAME = "GPSManager";

	// 서버에 보내는 좌표 단위 : 도 * GPS_SCALE
	const double GPS_SCALE = 1000000.0;
	// 위치 서비스가 켜지기를 기다리는 최대 시간(초)
	const int LOCATION_WAIT_SEC = 20;
	// 탐색 연출에 쓰이는 지도 (멀리서 가까이)
	const string MAP_URL = "http://maps.googleapis.com/maps/api/staticmap?center={0},{1}&zoom={2}&size=256x256";
	/// <summary>
	/// The maps are downloaded in this order, so map_texture[0] is the widest view and the last is
	/// the closest.
	/// </summary>
	static readonly int[] MAP_ZOOM = { 8, 12, 16 };

	public class tGPSResult
	{
		/// <summary>
		/// is_enabled mirrors the user's location setting. is_found is set only when the service
		/// reached Running.
		/// </summary>
		public bool is_enabled;
		public bool is_found;
		/// <summary>
		/// Degrees times GPS_SCALE, truncated to int. For example, 12.3456789 becomes 12345678.
		/// </summary>
		public int gps_latitude;
		public int gps_longitude;
	}

	public delegate void GPSResultDelegate(tGPSResult result);
	public delegate void DownloadMapDelegate(Texture2D[] map_texture);

	private static cGPSManager gInstance;
	/// <summary>
	/// Until the first request completes, this is a result with both flags false and zero
	/// coordinates.
	/// </summary>
	private tGPSResult mLastGpsResult = new tGPSResult();

	public static cGPSManager Instance
	{
		get
		{
			if (gInstance == null)
			{
				// An object with this name that already exists is reused. Only an object created
				// here is marked DontDestroyOnLoad.
				GameObject go = GameObject.Find(NAME);
				if (go == null)
				{
					go = new GameObject(NAME);
					DontDestroyOnLoad(go);
				}
				gInstance = go.GetComponent<cGPSManager>();
				if (gInstance == null)
					gInstance = go.AddComponent<cGPSManager>();
			}
			return gInstance;
		}
	}

	public tGPSResult LastGpsResult { get { return mLastGpsResult; } }

	public void RequestLocation(GPSResultDelegate callback)
	{
		StartCoroutine(CoRequestLocation(callback));
	}

	IEnumerator CoRequestLocation(GPSResultDelegate callback)
	{
		tGPSResult result = new tGPSResult();
		result.is_enabled = Input.location.isEnabledByUser;
		if (result.is_enabled)
		{
			Input.location.Start();
			int wait = LOCATION_WAIT_SEC;
			// Polls once a second for at most LOCATION_WAIT_SEC tries. If the service is still
			// Initializing after that, the Running check fails and is_found stays false.
			while (Input.location.status == LocationServiceStatus.Initializing && wait > 0)
			{
				yield return new WaitForSeconds(1f);
				--wait;
			}

			if (Input.location.status == LocationServiceStatus.Running)
			{
				LocationInfo info = Input.location.lastData;
				result.is_found = true;
				result.gps_latitude = (int)(info.latitude * GPS_SCALE);
				result.gps_longitude = (int)(info.longitude * GPS_SCALE);
			}
			// The service is stopped after a single reading, so each request starts it again.
			Input.location.Stop();
		}

		// LastGpsResult is replaced even when the location was disabled or not found.
		mLastGpsResult = result;
		if (callback != null)
			callback(result);
	}

	/// <summary>
	/// 받은 지도 이미지들(MAP_ZOOM 순서). 하나라도 실패하면 null.
	/// </summary>
	public void DownloadEffectMap(int gps_latitude, int gps_longitude, DownloadMapDelegate callback)
	{
		StartCoroutine(CoDownloadEffectMap(gps_latitude, gps_longitude, callback));
	}

	IEnumerator CoDownloadEffectMap(int gps_latitude, int gps_longitude, DownloadMapDelegate callback)
	{
		Texture2D[] map_texture = new Texture2D[MAP_ZOOM.Length];
		for (int i = 0; i < MAP_ZOOM.Length; ++i)
		{
			// Converts back to degrees. For example, 12345678 becomes 12.345678. InvariantCulture
			// keeps a period as the decimal mark on any device locale.
			string url = string.Format(CultureInfo.InvariantCulture, MAP_URL, gps_latitude / GPS_SCALE, gps_longitude / GPS_SCALE, MAP_ZOOM[i]);
			using (WWW www = new WWW(url))
			{
				yield return www;
				if (!string.IsNullOrEmpty(www.error))
				{
					// One failed download discards the others: the callback gets null, never a
					// partly filled array.
					map_texture = null;
					break;
				}
				map_texture[i] = www.texture;
			}
		}

		if (callback != null)
			callback(map_texture);
	}
}
