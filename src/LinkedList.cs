/*
 * Doubly linked nodes, where any node can head a chain. InsertNode and InsertList splice a single
 * node or a whole chain in after this node, Append links after the chain's last node, and Push
 * links before this node.
 */
using System;
using System.Collections.Generic;

public class LinkedList<T> {
	public T data;
	public LinkedList<T> next;
	public LinkedList<T> prev;

	public LinkedList(T newData){
		data = newData;
	}

	/// <summary>
	/// Follows next links until it reaches null or a node already visited, so a looped chain
	/// returns the last node before the loop closes.
	/// </summary>
	LinkedList<T> findEnd(){
		HashSet<LinkedList<T>> itemsSeen = new HashSet<LinkedList<T>>();
		LinkedList<T> curNode=this;
		itemsSeen.Add(curNode);
		while(curNode.next!=null) {
			if (itemsSeen.Contains(curNode.next)){
				//we detected a loop
				break;
			}
			curNode = curNode.next;
			itemsSeen.Add(curNode);
		}
		return curNode;
	}

	public void InsertNode(LinkedList<T> item) {
		if(next != null) {
			item.next = next;
			next.prev = item;
		} else {
			item.next = null;
		}
		next = item;
		item.prev = this;
	}

	public void InsertList(LinkedList<T> item) {
		LinkedList<T> end = item.findEnd();
		if (next!=null){
			end.next = next;
			next.prev = end;
		}else{
			end.next = null;
		}
		next = item;
		item.prev = this;
	}

	public void Append(LinkedList<T> item) {
		LinkedList<T> end = findEnd();
		end.next = item;
		item.prev=end;
	}

	// This function appends items to prev, and is a 'dumb' implementation
	public void Push(LinkedList<T> item) {
		if (prev!=null){
			prev.next = item;
		}
		item.next = this;
		item.prev = prev;
		prev = item;
	}
}
