/*
 * Base of everything placed on the board. x and y are pixel coordinates (y grows downwards) kept in
 * step with transform.localPosition, at 100 pixels a unit; position is the grid cell under the
 * object, worked out from x and y. Create makes an object from its graphic at a grid cell inside a
 * container. Blow is what a blast does to the object; DestroyObject takes it off for good.
 */
using UnityEngine;

public class FieldObject : MonoBehaviour
{
	public Transform mainTransform;
	public SpriteRenderer spriteRenderer;
	/// <summary>
	/// The kind of piece whose effect blew this object.
	/// </summary>
	public Ball.Type blower;
	public bool destroyed = false;

	private float _x;
	private float _y;
	private float _z;

	public float x
	{
		get { return _x; }
		set { SetXandY(new Vector2(value, _y)); }
	}

	public float y
	{
		get { return _y; }
		set { SetXandY(new Vector2(_x, value)); }
	}

	public float z
	{
		set
		{
			_z = value;
			SetXandY(new Vector2(_x, _y));
		}
	}

	/// <summary>
	/// Degrees around the z axis.
	/// </summary>
	public float rotation
	{
		set { transform.localRotation = Quaternion.Euler(0, 0, value); }
	}

	public Vector2 position
	{
		get
		{
			return new Vector2((float)System.Math.Round(_x / GameConfig.CELL_SIZE_X), GameConfig.FIELD_SIZE - (float)System.Math.Round(_y / GameConfig.CELL_SIZE_Y));
		}
	}

	public virtual void Awake()
	{
		mainTransform = transform;
	}

	public virtual void Update()
	{
	}

	public void SetXandY(Vector2 point)
	{
		_x = point.x;
		_y = point.y;
		transform.localPosition = new Vector3(_x / 100f, -_y / 100f, _z);
	}

	public virtual void Blow()
	{
	}

	public virtual void DestroyObject()
	{
		destroyed = true;
		Destroy(gameObject);
	}

	/// <summary>
	/// Makes an object of type T from the graphic at grid cell (x, y) in the container; a ball rests
	/// there until it is sent elsewhere.
	/// </summary>
	public static T Create<T>(float x, float y, string graphic, string name, GameObject container) where T : FieldObject
	{
		GameObject go = (GameObject)Instantiate(Resources.Load(graphic));
		go.name = name;
		go.transform.SetParent(container.transform, false);
		T obj = go.GetComponent<T>();
		obj.SetXandY(new Vector2(x * GameConfig.CELL_SIZE_X, (GameConfig.FIELD_SIZE - y) * GameConfig.CELL_SIZE_Y));
		Ball ball = obj as Ball;
		if (ball != null)
		{
			ball.destinationPoint = new Vector2(obj.x, obj.y);
		}
		return obj;
	}
}
