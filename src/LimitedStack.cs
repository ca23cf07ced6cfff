/*
 * A stack with a fixed capacity (the AI's order stacks, AISettings.ORDER_STACK_LENGTHS). Pop
 * returns the newest item; pushing onto a full stack drops the oldest one.
 */
using System.Collections.Generic;

public class LimitedStack<T>
{
	private LinkedList<T> _items;   // first = newest
	private int _limit;

	public LimitedStack(int limit)
	{
		_limit = limit;
		_items = new LinkedList<T>();
	}

	public void Push(T item)
	{
		_items.AddFirst(item);
		if (_items.Count > _limit)
		{
			_items.RemoveLast();
		}
	}

	public T Pop()
	{
		T item = _items.First.Value;
		_items.RemoveFirst();
		return item;
	}

	public int Count
	{
		get { return _items.Count; }
	}
}
